// The ends of a level and what runs beside it (GUIDE.md jobs 23–31), played in the example's scenes.
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelEndTests : Play
    {
        // A swing that meets the enemy: it stands in the blade's reach while the blade's collider is on.
        void Hit(GameObject enemy)
        {
            enemy.transform.position = new Vector3(2, 1, 0);
            Do("set Player/SwordRed BoxCollider2D.enabled True", "set Player/SwordRed BoxCollider2D.enabled False", "send Player DamageReset");
        }

        void KillAll()
        {
            var bg = Obj("Battleground").transform;
            for (int n = 0; n < 20 && bg.childCount > 0; n++)
            {
                Hit(bg.GetChild(0).gameObject);
                Do("run 0.5");
            }
        }

        static string Tmp(string name) => Get<TMP_Text>(name).text;

        // Job 23: the last kill opens the panel, banks coins and experience with the first completion's bonus,
        // completes the map and opens the next; Restart replays (without the bonus now), Maps opens the menu's maps.
        [Fact]
        public void LastKillCompletesTheLevelAndBanksTheRewards()
        {
            Do("load map1", "set Player Stats.damageFactor 40", "run 1");
            int coins = ShopManager.coins;
            KillAll();
            Do("run 2");
            const string panel = "UI/PanelLevelCompleted/";
            Assert.True(Obj("UI/PanelLevelCompleted").activeSelf);
            Assert.True(Map.coinsOnMap > 0);
            Assert.Equal(Map.coinsOnMap.ToString(), Tmp(panel + "Coins"));
            Assert.Equal("Experience:" + (Map.expOnMap + 20), Tmp(panel + "Experience"));
            Assert.Equal("Destroyed Enemies:6", Tmp(panel + "Destroyed Enemies"));
            Assert.Equal("Level: 1", Tmp(panel + "Level"));
            Assert.Equal((Map.expOnMap + 20f) / UpgradeSystem.GetNeedExpToLevelUp(), Get<Image>(panel + "Bar New").fillAmount, 3);
            Assert.Equal(coins + Map.coinsOnMap, PlayerPrefs.GetInt("coins"));
            Assert.Equal(Map.expOnMap + 20, PlayerPrefs.GetInt("exp"));
            Assert.StartsWith("True;False;", PlayerPrefs.GetString("completed"));
            Assert.StartsWith("True;True;False;", PlayerPrefs.GetString("maps"));
            var player = Obj("Player");
            Do("click " + panel + "Restart", "run 0.1", "key E");
            Assert.False(player);
            Assert.Equal("Experience:0", Tmp(panel + "Experience"));
            Do("click " + panel + "Maps", "run 0.1");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal("Maps", MainMenu.startState);
            NoExceptions();
        }

        // Job 24: a bite that takes the last hit points: the death controller, enemies asleep, the weapon
        // dropped, GAME OVER after 1.5 s; Restart replays, Maps opens the menu's maps.
        [Fact]
        public void DeathSleepsEnemiesDropsTheWeaponAndEndsTheGame()
        {
            Do("load map1", "run 1", "set Player Player.currentHealthPoints 1", "send Battleground/Enemy1(Clone) Attack");
            Assert.Equal("Death", Get<Animator>("Player").runtimeAnimatorController.name);
            Assert.All(Engine.SceneObjects.Where(g => g.name == "Eye"), eye => Assert.False(eye.activeSelf));
            var dropped = Obj("Dropped Weapon");
            Assert.True(dropped.activeSelf && dropped.transform.parent == null);
            Assert.Equal("Scythe 1", dropped.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Null(Get<SpriteRenderer>("Player/SwordRed/Weapon").sprite);
            Do("run 1.4");
            Assert.False(Obj("UI/PanelGameOver").activeSelf);
            Do("run 0.2");
            Assert.True(Obj("UI/PanelGameOver").activeSelf);
            Assert.Equal("GAME OVER", Tmp("UI/PanelGameOver/Message"));
            var player = Obj("Player");
            Do("click UI/PanelGameOver/Restart", "run 0.1");
            Assert.False(player);
            Do("run 1", "key L", "run 1.6", "click UI/PanelGameOver/Maps", "run 0.1");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal("Maps", MainMenu.startState);
            NoExceptions();
        }

        // Job 25: pause hides the controls, fades the panel in and stops time after 0.21 s; Resume, Restart, Menu.
        [Fact]
        public void PauseStopsTimeAndItsButtonsResumeRestartAndLeave()
        {
            Do("load map1", "click Btn_Pause");
            Assert.True(Obj("UI/PanelPause").activeSelf);
            Assert.False(Obj("UI/HUD/Joystick").activeSelf || Obj("UI/HUD/Btn_Attack").activeSelf);
            Do("run 0.15");
            Assert.Equal(1, Time.timeScale);
            Do("run 0.1");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(0.63f, Get<Image>("UI/PanelPause").color.a, 2);
            Do("click UI/PanelPause/Buttons/Resume");
            Assert.Equal(Map.normalTimeScale, Time.timeScale);
            Assert.True(Obj("UI/HUD/Joystick").activeSelf && Obj("UI/HUD/Btn_Attack").activeSelf);
            Do("run 0.3");
            Assert.False(Obj("UI/PanelPause").activeSelf);
            // Resumed before time stops: time goes on and the panel closes.
            Do("click Btn_Pause", "click UI/PanelPause/Buttons/Resume", "run 0.3");
            Assert.Equal(Map.normalTimeScale, Time.timeScale);
            Assert.False(Obj("UI/PanelPause").activeSelf);
            var player = Obj("Player");
            Do("click Btn_Pause", "run 0.3", "click UI/PanelPause/Buttons/Restart");
            Assert.False(player);
            Assert.Equal(2, Log.Count(l => l == "scene: map1"));
            Assert.Equal(1, Time.timeScale);
            Do("click Btn_Pause", "click UI/PanelPause/Buttons/Menu");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        // Job 26: waves from the list on each NextWave, stronger when it repeats, fearters for each wave after
        // the first, the timer counting up, the wave saved; the endless panel banks the fearters.
        [Fact]
        public void EndlessWavesGrowAndTheEndBanksFearters()
        {
            Do("load Map Endless", "set Player Stats.damageFactor 40", "run 1");
            var timer = Get<Text>("UI/HUD/TimerObject");
            string start = timer.text;
            Do("run 3");
            var bg = Obj("Battleground").transform;
            // The enemies' numbers: "12" for Enemy1 and Enemy2.
            string Types() => new string(Enumerable.Range(0, bg.childCount).Select(i => bg.GetChild(i).name[5]).ToArray());
            Assert.Equal("Wave 1", Tmp("UI/NextWaveMessage/NextWave/Text"));
            Assert.Matches("^[12]{3}$", Types());
            Assert.Equal(0, Map.fearterOnMap);
            KillAll();
            Do("run 4");
            Assert.Equal("Wave 2", Tmp("UI/NextWaveMessage/NextWave/Text"));
            Assert.Matches("^[34]{4}$", Types());
            Assert.Equal(3, Map.fearterOnMap);
            KillAll();
            Do("run 8");
            Assert.Equal("Wave 3", Tmp("UI/NextWaveMessage/NextWave/Text"));
            var enemy = bg.GetChild(0).GetComponent<Enemy>();
            Assert.Equal(1.5f * Resources.Load<GameObject>("Enemies/" + enemy.GetEnemyType()).GetComponent<Stats>().healtPoint, enemy.StartHp);
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentWave"));
            Assert.True(string.CompareOrdinal(timer.text, start) > 0, start + " then " + timer.text);
            Do("key L", "run 2");
            Assert.True(Obj("UI/PanelEndlessLevelOver").activeSelf);
            Assert.Equal(6, PlayerPrefs.GetInt("fearters"));
        }

        // Job 27: the boss's bar, hits that leave the last point, the stun at 2%, the finishing and the level
        // completed a second after; coins tripled on the first kill; camera shake, punch sounds, minions.
        [Fact]
        public void BossIsStunnedFinishedAndCompletesTheLevel()
        {
            Do("load map5 Boss", "run 1", "send Battleground/Boss CameraShakeOn 1", "send Battleground/Boss PlayPunchSouds");
            Assert.Equal(11, Get<CinemachineVirtualCamera>("CM vcam1 Noise").m_Priority);
            Assert.Contains(Obj("SoundManager").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name.StartsWith("Punch"));
            Do("run 1.1");
            Assert.Equal(5, Get<CinemachineVirtualCamera>("CM vcam1 Noise").m_Priority);
            Assert.NotNull(Obj("Battleground/Minion(Clone)"));
            Assert.True(Obj("UI/HUD/Healthbar Boss").activeSelf);
            var boss = Obj("Battleground/Boss");
            var stats = boss.GetComponent<Stats>();
            Assert.Equal(60 * 3, stats.coins);
            Do("set Player Stats.damageFactor 40");
            Hit(boss);
            Assert.Equal(1, stats.healtPoint);
            Assert.Equal(-275.08f, Get<Image>("UI/HUD/Healthbar Boss/Bar").rectTransform.sizeDelta.x, 2);
            Hit(boss);
            Assert.Equal(1, stats.healtPoint);
            Assert.True(boss.GetComponent<BossEnemy>().isStunned);
            Assert.Equal(9000, boss.GetComponent<BossEnemy>().timeStun);
            Hit(boss);
            Assert.True(FinishingSystem.globalEpic);
            Do("send Battleground/Boss DestroyFromFinishing Up", "send Player EndFinishing");
            Assert.Equal(180, Map.coinsOnMap);
            Assert.False(Obj("UI/PanelLevelCompleted").activeSelf);
            Do("run 2");
            Assert.True(Obj("UI/PanelLevelCompleted").activeSelf);
        }

        // Job 28: the thrower's gun keeps ten stones; a stone that meets the player (here his weapon's collider) hurts
        // and hides; Shot re-arms it.
        [Fact]
        public void StoneHitsThePlayerOnceAndShotRearmsIt()
        {
            Do("load map1", "run 1");
            const string gun = "Battleground/Enemy4(Clone)/Gun";
            Assert.All(Enumerable.Range(0, 10), i => Assert.NotNull(Obj(gun + "/Stone(Clone) " + i)));
            var stone = Obj(gun + "/Stone");
            Do("set Player/SwordRed BoxCollider2D.enabled True");
            stone.transform.position = Obj("Player").transform.position + new Vector3(2.5f, 0);
            Do("run 0.02");
            Assert.Equal(90, Get<Player>("Player").currentHealthPoints, 1);
            Assert.Equal(0, stone.GetComponent<SpriteRenderer>().color.a);
            Assert.False(stone.GetComponent<CircleCollider2D>().enabled);
            Do("send \"" + gun + "\" Shot");
            Assert.Equal(1, stone.GetComponent<SpriteRenderer>().color.a);
            Assert.True(stone.GetComponent<CircleCollider2D>().enabled);
        }

        // Job 29: K/Q put enemies to sleep and wake them, L kills, E completes, P breaks, arrows pan the
        // camera; devText counts each second.
        [Fact]
        public void DeveloperKeysAndOverlay()
        {
            Do("load map1", "run 1.1");
            Assert.Contains("\nВрaгов 3\nУбито 0\n", Get<Text>("UI/HUD/devText").text);
            Do("send Battleground/Enemy1(Clone) DestroyFromFinishing Up", "run 3");
            Assert.Contains("\nВрaгов 3\nУбито 1\n", Get<Text>("UI/HUD/devText").text);
            var enemies = Obj("Battleground").GetComponentsInChildren<Enemy>();
            Do("key K");
            Assert.All(enemies, e => Assert.False(e.Eye.activeSelf || e.direcionX != 0));
            Do("key Q");
            Assert.All(enemies, e => Assert.True(e.Eye.activeSelf));
            var camera = Obj("Main Camera").transform;
            Do("key LeftArrow run 0.5");
            Assert.Equal(-10 * 30 * Time.deltaTime, camera.position.x, 4);
            Do("key RightArrow run 0.5", "run 0.5");
            Assert.Equal(0, camera.position.x, 4);
            Do("key P");
            Assert.True(Logged("Debug.Break"));
            Do("key E");
            Assert.True(Obj("UI/PanelLevelCompleted").activeSelf);
            Do("key L");
            Assert.Equal("Death", Get<Animator>("Player").runtimeAnimatorController.name);
        }

        // Job 30: the level's small helpers, and GoInMeno on the game-over panel.
        [Fact]
        public void LevelHelpersDoTheirParts()
        {
            Do("load map1");
            var explosion = Obj("Explosion");
            Assert.False(Obj("UI/PanelPause").activeSelf || Obj("UI/PanelPause").GetComponent<FitterEnableGameobjekt>());
            Do("send Banner PreviousFrame");
            Assert.Equal("Banner 3", Get<SpriteRenderer>("Banner").sprite.name);
            Do("send Banner NextFrame");
            Assert.Equal("Banner 1", Get<SpriteRenderer>("Banner").sprite.name);
            var dust = Get<Animator>("Player/Effects/Dust").runtimeAnimatorController as AnimatorOverrideController;
            Assert.Equal("Dust Run", dust["Dust"].name);
            Assert.Equal(0.5f, Get<AudioSource>("OneShotPull/Shot").pitch);
            Do("run 0.1");
            Assert.False(explosion);
            var mesh = Get<TMP_Text>("UI/HUD/Level Title").geometry[0].vertices.ToArray();
            Do("run 0.1");
            Assert.NotEqual(mesh, Get<TMP_Text>("UI/HUD/Level Title").geometry[0].vertices);
            Do("key DownArrow send Player Check", "key UpArrow send Player Check");
            Assert.Equal(new[] { "Check returned False", "Check returned True" }, Log.Where(l => l.StartsWith("Check")));
            Do("set \"Effect Evolution Weapon/Canvas/Backdrop/Level Up\" GameObject.active true");
            Time.timeScale = 0.5f;
            Do("run 0.02");
            Assert.Equal(2, Get<Animator>("Level Up").speed);
            Do("set UI/PanelGameOver GameObject.active true", "click UI/PanelGameOver/Menu", "run 0.1");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            var tips = Obj("Loading/Tooltips").transform;
            Assert.Equal(1, Enumerable.Range(0, tips.childCount).Count(i => tips.GetChild(i).gameObject.activeSelf));
        }

        // Job 31: a tolerance simplifies the ground's path (Douglas-Peucker); 0 puts the original points back.
        [Fact]
        public void ColliderOptimizerSimplifiesAndRestoresTheGround()
        {
            Do("load map1");
            var ground = Get<PolygonCollider2D>("Ground");
            var original = ground.GetPath(0);
            Assert.Equal(83, original.Length);
            Do("set Ground PolygonColliderOptimizer.tolerance 0.1");
            Assert.InRange(ground.GetPath(0).Length, 3, 10);
            Do("set Ground PolygonColliderOptimizer.tolerance 0");
            Assert.Equal(original, ground.GetPath(0));
            // A copy made through the engine's serialization, as a reload makes it, still knows the original points.
            Do("set Ground PolygonColliderOptimizer.tolerance 0.1");
            var copy = Object.Instantiate(ground.gameObject).GetComponent<PolygonCollider2D>();
            Do("set \"Ground(Clone)\" PolygonColliderOptimizer.tolerance 0");
            Assert.Equal(original, copy.GetPath(0));
        }
    }
}
