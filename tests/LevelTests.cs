// The level's jobs (GUIDE.md 13–22), played in the example's map1.
using System.Linq;
using Cinemachine;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelTests : Play
    {
        // The first living enemy of that name on the battleground.
        static GameObject Enemy(string name = "Enemy1") => Obj("Battleground").transform.Find(name + "(Clone)").gameObject;

        // A swing: the attack clip switches the blade's collider on and off, then the attack ends.
        void Swing() => Do("set Player/SwordRed BoxCollider2D.enabled True", "set Player/SwordRed BoxCollider2D.enabled False",
            "send Player DamageReset");

        // A swing that meets the enemy, which stands in the blade's reach.
        void Hit(GameObject enemy)
        {
            enemy.transform.position = new Vector3(2, 1, 0);
            Swing();
        }

        void Kill(GameObject enemy)
        {
            enemy.GetComponent<Stats>().healtPoint = 1;
            Hit(enemy);
        }

        // Job 13: the map's tap, the first tap at once after it, the timer, the preset's weapon, weapon spell and spell buttons.
        [Fact]
        public void LevelStartsEquippedAndCountingDown()
        {
            GameAssets.Preset.spell_2 = GameAssets.DarkStorm;
            Do("load Menu", "click Maps", "click Map(Clone)#1");
            Assert.True(Obj("btn Change Color Blood").activeSelf);
            Do("down \"Start Cover\" 0 0", "run 1");
            Assert.False(Obj("btn Change Color Blood").activeSelf);
            Assert.Equal("01:29", Get<Text>("UI/HUD/TimerObject").text);
            Assert.Equal("Scythe", Get<Animator>("Player").runtimeAnimatorController.name);
            Assert.Equal("Scythe 1", Get<SpriteRenderer>("Player/SwordRed/Weapon").sprite.name);
            Assert.NotNull(Obj("Player/WeaponSpell/Storm Of Swords"));
            Assert.Equal("Scythe Icon", Get<Image>("UI/HUD/Btn_Weapon_Spell/Icon").sprite.name);
            Assert.Equal("_lock", Get<Image>("UI/HUD/Btn_Spell1/Icon").sprite.name);
            Assert.False(Get<Button>("UI/HUD/Btn_Spell1").interactable);
            // The second slot's spell, with the first slot empty, is the only one under Spells.
            Assert.NotNull(Obj("Player/Spells/Dark Storm"));
            NoExceptions();
        }

        // Job 14: the joystick moves and turns the player, its release stops him and the knob glides back; the jump button jumps.
        [Fact]
        public void JoystickMovesAndTurnsAndJumpJumps()
        {
            Do("load map1", "down Joystick 30 0", "run 0.5");
            var player = Obj("Player").transform;
            float x = player.position.x;
            Assert.True(x > 1);
            Do("drag Joystick -30 0", "run 0.5");
            Assert.Equal(180, player.eulerAngles.y, 1);
            Assert.True(player.position.x < x - 1);
            Assert.NotEqual(0, Get<Image>("Knob").rectTransform.anchoredPosition.x);
            Do("up Joystick 0 0", "run 0.5");
            Assert.Equal(0f, Get<Animator>("Player").GetFloat("Speed"));
            Assert.Equal(0, Get<Image>("Knob").rectTransform.anchoredPosition.x, 1);
            Do("click Btn_Jump");
            Assert.True(Get<Rigidbody2D>("Player").velocity.y > 0);
        }

        // Job 15: the attack button's hit parameters; a hit's splash, blood, damage and knock-back;
        // a kill's body, events and soul; eight bodies at most.
        [Fact]
        public void WeaponHitsAndKills()
        {
            Do("load map1", "down Btn_Attack 0 0");
            var animator = Get<Animator>("Player");
            Assert.True(animator.GetBool("h1"));
            Do("play Player Atack_1");
            Assert.True(animator.GetBool("h2"));
            Do("up Btn_Attack 0 0", "set Player Stats.damageFactor 1.5", "run 1");
            var enemy = Enemy();
            Hit(enemy);
            Assert.True(Obj("SplashHitWave(Clone)").activeSelf);
            Assert.Contains(enemy.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Blood Simple"));
            Assert.Equal(15f, enemy.GetComponent<Stats>().healtPoint);
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
            Kill(enemy);
            Assert.Equal("PullOfDeath", enemy.transform.parent.name);
            Assert.True(Map.coinsOnMap > 0 && Map.expOnMap > 0);
            Do("run 2");
            Assert.Equal(1.2f, Obj("Soul(Clone)").transform.position.x, 1);
            var pull = Get<PullOfDeath>("PullOfDeath");
            for (int i = 0; i < 9; i++) pull.GetBody(new GameObject("Body"));
            Do("run 1.2");
            Assert.Equal(8, PullOfDeath.bodys);
            Assert.False(enemy);
        }

        // Job 16: each rank's count shared over its spawners, three at once at most, a kill lets the next one in.
        [Fact]
        public void SpawnersShareTheCountsAndKeepThreeAlive()
        {
            Do("load map1");
            var spawners = Obj("NewSpawnerController").GetComponentsInChildren<NewSpawner>();
            Assert.Equal(new[] { 2, 1, 1, 2 }, spawners.Select(s => s.count_enemy));
            var battleground = Obj("Battleground").transform;
            Do("run 3");
            Assert.Equal(3, battleground.childCount);
            Assert.Equal(3, NewSpawnerController.AllCurrentEnemies);
            Kill(Enemy("Enemy4"));
            Assert.Equal(2, battleground.childCount);
            Do("run 1");
            Assert.Equal(3, battleground.childCount);
            Assert.Equal(2, NewSpawnerController.AllCurrentEnemies);
        }

        // Job 17: enemies walk up; a bite goes through the armour, shrinks the health bar and flashes; health comes back.
        [Fact]
        public void EnemiesWalkUpAndBite()
        {
            Do("load map1", "run 2");
            Assert.True(Enemy().transform.position.x > -6);
            Assert.Equal("Idle", Get<Animator>("Damage Flash").CurrentState);
            Do("key K", "set Player Stats.armor 5", "send \"Battleground/Enemy1(Clone)\" Attack");
            var player = Get<Player>("Player");
            float hp = player.currentHealthPoints;
            Assert.Equal(97.3f, hp, 0.15f);
            Assert.True(Get<Image>("UI/HUD/Healthbar/Bar").rectTransform.sizeDelta.x < 0);
            Assert.Equal("Flash", Get<Animator>("Damage Flash").CurrentState);
            Do("run 1");
            Assert.Equal(hp + 1, player.currentHealthPoints, 0.15f);
            // Awake again, the enemy charges; when the player runs out of its sight it stops charging.
            var enemy = Enemy().GetComponent<Animator>();
            Do("key Q", "run 0.5");
            Assert.True(enemy.GetBool("Charge"));
            Do("down Joystick 30 0", "run 3");
            Assert.False(enemy.GetBool("Charge"));
            // An enemy that awakes where there is no PullOfDeath still gets its stats.
            Do("load Menu");
            Assert.NotNull(Object.Instantiate(Resources.Load<GameObject>("Enemies/Enemy1")).GetComponent<Enemy>().stat);
        }

        // Job 18: kills fill the rage bar; the third attack stuns; a hit on the stunned enemy finishes it; EndFinishing puts all back.
        [Fact]
        public void RageStunsAndFinishes()
        {
            Do("load map1", "run 1");
            var glow = Obj("UI/HUD/Ragebar/Glow");
            for (int i = 0; i < 3; i++)
            {
                Assert.False(glow.activeSelf);
                Kill(Obj("Battleground").transform.GetChild(0).gameObject);
                Do("run 1");
            }
            Assert.Equal(3, FinishingSystem.ragePoint);
            Assert.True(glow.activeSelf);
            // The weapon turns stunning in Update, after the frame's contacts: the enemy meets the next swing.
            var enemy = Obj("Battleground").transform.GetChild(0).gameObject;
            enemy.transform.position = new Vector3(-10, 1, 0);
            Do("play Player Atack_3");
            Swing();
            Hit(enemy);
            Assert.True(enemy.GetComponent<Enemy>().isStunned);
            Assert.NotNull(enemy.transform.Find("Stunned Label(Clone)"));
            Hit(enemy);
            Assert.Equal(15, Get<CinemachineVirtualCamera>("CM vcam2 Near Cinematic").m_Priority);
            Assert.Equal("Scythe Finishing", Get<Animator>("Player").runtimeAnimatorController.name);
            Assert.Equal("Enemy Finishing", enemy.GetComponent<Animator>().runtimeAnimatorController.name);
            Assert.False(Obj("UI/HUD").activeSelf);
            Assert.True(Obj("Finishing Render").activeSelf);
            Assert.Equal(0.3f, Time.timeScale);
            Do("send Player EndFinishing");
            Assert.True(Obj("UI/HUD").activeSelf);
            Assert.Equal(9, Get<CinemachineVirtualCamera>("CM vcam2 Near Cinematic").m_Priority);
            Assert.Equal(0, FinishingSystem.ragePoint);
            Assert.False(glow.activeSelf);
            Assert.Equal("Scythe", Get<Animator>("Player").runtimeAnimatorController.name);
            Assert.Equal(1f, Time.timeScale);
            NoExceptions();
        }

        // Job 19: a kill's weapon experience raises the level; the evolution runs its effect, then equips the next controller and sprite.
        [Fact]
        public void KillEvolvesTheWeapon()
        {
            (GameAssets.Scythe.currentLvl, GameAssets.Scythe.exp) = (3, 3);
            Do("load map1", "run 1");
            Kill(Enemy());
            Assert.Equal(4, GameAssets.Scythe.currentLvl);
            Assert.False(Obj("UI/HUD").activeSelf);
            Assert.Equal("Scythe 1", Get<SpriteRenderer>("Player/SwordRed/Weapon").sprite.name);
            Do("run 6");
            Assert.True(Obj("UI/HUD").activeSelf);
            Assert.Equal("Scythe 2", Get<SpriteRenderer>("Player/SwordRed/Weapon").sprite.name);
            Assert.Equal("Scythe Evo2", Get<Animator>("Player").runtimeAnimatorController.name);
            Assert.Equal("True;4;1;2", PlayerPrefs.GetString("Scythe"));
            // The sparks, sped up against the slow motion, run at their own speed again.
            Assert.Equal(1f, Obj("Effect Evolution Weapon").transform.GetChild(1).GetChild(1).GetComponent<ParticleSystem>().main.simulationSpeed);
        }

        // Job 20: a spell button plays its state and counts its cooldown down; the storm of swords hits; at full rage a spell stuns.
        [Fact]
        public void SpellsCastCoolDownAndHit()
        {
            GameAssets.Preset.spell_1 = GameAssets.FireWave;
            Do("load map1", "run 1");
            var animator = Get<Animator>("Player");
            Assert.Equal("Fire Wave Icon", Get<Image>("UI/HUD/Btn_Spell1/Icon").sprite.name);
            Do("click Btn_Spell1");
            Assert.Equal("Spell2", animator.CurrentState);
            Do("play Player Idle", "click Btn_Weapon_Spell", "run 1");
            Assert.Equal("Weapon_Spell", animator.CurrentState);
            var button = Get<Button>("UI/HUD/Btn_Weapon_Spell");
            var timer = Get<TextMeshProUGUI>("UI/HUD/Btn_Weapon_Spell/Timer");
            Assert.False(button.interactable);
            Assert.Equal("04", timer.text);
            Do("run 4.1");
            Assert.True(button.interactable);
            Assert.Equal("", timer.text);

            var (enemy, thrower) = (Enemy(), Enemy("Enemy4"));
            enemy.transform.position = new Vector3(3, 2, 0);
            thrower.transform.position = new Vector3(-10, 1, 0);
            Do("set \"Player/WeaponSpell/Storm Of Swords\" GameObject.active true", "send Player DamageReset");
            Assert.Equal(10f, enemy.GetComponent<Stats>().healtPoint);
            // Full rage; the spell turns stunning in Update, after the frame's contacts, so the enemy walks in next.
            FinishingSystem.enableStunningAttack = true;
            Do("set \"Player/Spells/Fire Wave\" BoxCollider2D.enabled True");
            thrower.transform.position = new Vector3(-1, 1, 0);
            Do("run 0.02");
            Assert.True(thrower.GetComponent<Enemy>().isStunned);
            Assert.Equal(25f, thrower.GetComponent<Stats>().healtPoint);
            // A stunned enemy destroyed with its scene no longer counts as stunned.
            Do("load map1");
            Assert.Equal(0, FinishingSystem.GetCountStunned());
        }

        // Job 21: a bottle heals by its percentage up to full health, its count drops and is saved, the button goes off at zero.
        [Fact]
        public void BottleHealsAndRunsOut()
        {
            GameAssets.Bottle.count = 3;
            Do("load map1", "set Player Player.currentHealthPoints 50", "click Btn_Bottle");
            Assert.Equal(80f, Get<Player>("Player").currentHealthPoints, 0.2f);
            Assert.Equal("2", Get<TextMeshProUGUI>("UI/HUD/Btn_Bottle/Count").text);
            Assert.Equal("False;2", PlayerPrefs.GetString("Bottle"));
            Assert.True(Get<Button>("UI/HUD/Btn_Bottle").interactable);
            Do("click Btn_Bottle", "click Btn_Bottle");
            Assert.Equal(100f, Get<Player>("Player").currentHealthPoints);
            Assert.False(Get<Button>("UI/HUD/Btn_Bottle").interactable);
        }

        // Job 22: at 00:00 the timer reads Defeat, then the game-over panel says TIME OVER.
        [Fact]
        public void TimeOverEndsTheGame()
        {
            // 01:30 shows for the first second and 00:00 for the last, so the countdown reaches zero after 91 s;
            // Defeat shows a second later, the panel a second after that.
            Do("load map1", "run 1", "key K", "run 89.5");
            Assert.Equal("00:00", Get<Text>("UI/HUD/TimerObject").text);
            Do("run 1.7");
            Assert.Equal("Defeat", Get<Text>("UI/HUD/TimerObject").text);
            var panel = Obj("UI/PanelGameOver");
            Assert.False(panel.activeSelf);
            Do("run 1");
            Assert.True(panel.activeSelf);
            Assert.Equal("TIME OVER", Get<TextMeshProUGUI>("UI/PanelGameOver/Message").text);
        }
    }
}
