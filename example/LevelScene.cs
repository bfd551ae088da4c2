// The level scenes "map1" … "mapN" (the boss map among them) and "Map Endless", built in code as their
// scene files hold them: one function builds what every level holds, the kind-specific parts follow.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Collider2DOptimization;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;
using Object = UnityEngine.Object;

namespace Example
{
    public static class LevelScene
    {
        // The blood colour panel prefab (the menu uses it too); its buttons are made from a prefab
        // whose child 1 is the colour swatch.
        public static GameObject ColorPanel;
        static ParticleSystem hitEffect;

        public static void CreateAssets()
        {
            var button = Obj("Btn Color");
            button.Image();
            button.AddComponent<Button>();
            Obj("Frame", button.transform).Image();
            Obj("Swatch", button.transform).Image();
            ColorPanel = Obj("Panel Change Color Blood");
            ColorPanel.Image();
            var group = Obj("Colors", ColorPanel.transform);
            ColorPanel.Add<PanelChangeColorBlood>(("colorBlood", GameAssets.BloodColors), ("bloods", new List<ParticleSystem>(EnemyAssets.BloodParticles)),
                ("btnSelectColor", button), ("btnGroup", group.transform));
            hitEffect = Particles("Hit Effect");
        }

        public static void Build(int number)
        {
            var (_, battleground) = Level(number, false);
            // The spawners: every enemy type on its own spawner, left and right of the player (the
            // thrower among the first three), and one count per rank among them; the boss map's
            // spawners bring its minions.
            bool boss = number - 1 == Scenes.BossIndex;
            var types = boss ? new[] { Wrag.Minion, Wrag.Minion } : new[] { Wrag.Enemy1, Wrag.Enemy4, Wrag.Enemy2, Wrag.Enemy3 };
            var controller = Obj("NewSpawnerController");
            for (int i = 0; i < types.Length; i++)
                Obj("Spawner " + (i + 1), controller.transform, new Vector3(new[] { -8, 8, -12, 12 }[i], 1, 0)).Add<NewSpawner>(("enanies", types[i]));
            var ranks = types.Select(t => Resources.Load<GameObject>("Enemies/" + t).GetComponent<Enemy>().ranked).Distinct();
            controller.Add<NewSpawnerController>(("MaxEnemyOneTime", 3),
                ("EnamyRanked", ranks.Select(r => new EnemyCluster { ranked = r, count = r == Rank.Weak ? 4 : 2 }).ToList()));
            // Made last, so that the UI's Start (which finds the boss health bar) runs before the boss's.
            if (!boss) return;
            var instance = Object.Instantiate(EnemyAssets.Boss, battleground);
            instance.name = "Boss";
            instance.transform.localPosition = new Vector3(10, 1, 0);
        }

        public static void BuildEndless()
        {
            // Number 1: the endless panel, a LevelCompleted, marks the map of that number completed.
            var (ui, _) = Level(1, true);
            var controller = Obj("InfinitySpawnerController");
            Obj("Spawner Left", controller.transform, new Vector3(-10, 1, 0)).AddComponent<InfinitySpawner>();
            Obj("Spawner Right", controller.transform, new Vector3(10, 1, 0)).AddComponent<InfinitySpawner>();
            controller.Add<InfinitySpawnerController>(("QueueEnamies", new List<InfinitySpawnerController.Queue>
            {
                new InfinitySpawnerController.Queue { countEnamies = 3, the_power_of_the_enemy = 1, enemyTypes = new[] { Wrag.Enemy1, Wrag.Enemy2 } },
                new InfinitySpawnerController.Queue { countEnamies = 4, the_power_of_the_enemy = 1.5f, enemyTypes = new[] { Wrag.Enemy3, Wrag.Enemy4 } },
            }));
            var message = Obj("NextWaveMessage", ui.transform);
            var wave = Obj("NextWave", message.transform);
            wave.Animator(new RuntimeAnimatorController("Next Wave", "Hidden"));
            Tmp("Text", wave.transform);
            message.AddComponent<NextWaveMessage>();
            ui.Set(("panelEndlessLevelOver", CompletedPanel("PanelEndlessLevelOver", ui.transform, false)));
        }

        // What every level holds, in the order the objects must wake.
        static (UI ui, Transform battleground) Level(int number, bool endless)
        {
            Essentials();
            Obj("Map").Add<Map>(("isInfinity", endless), ("number", number), ("location", 1), ("minute", 1), ("second", 30), ("BonusExp", 20 * number));
            // Before the joystick, whose OnEnable asks it to glide the knob.
            Obj("EffectsHelper").AddComponent<EffectsHelper>();
            var battleground = Obj("Battleground").AddComponent<Battleground>().transform;
            var pull = Obj("PullOfDeath").Add<PullOfDeath>(("counter", Obj("FPSCounter").AddComponent<UnityStandardAssets.Utility.FPSCounter>()));

            // The floor: a path of many points a little uneven along its top, that the optimizer simplifies.
            var ground = Obj("Ground");
            ground.layer = 8;
            var top = Enumerable.Range(0, 81).Select(i => new Vector2(-20 + i * 0.5f, 0.03f * (float)Math.Sin(i)));
            ground.AddComponent<PolygonCollider2D>().SetPath(0, top.Concat(new[] { new Vector2(20, -2), new Vector2(-20, -2) }).ToArray());
            ground.AddComponent<PolygonColliderOptimizer>();

            var camera = Obj("Main Camera", null, new Vector3(0, 2, -10));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraMovement>();
            foreach (var (name, priority) in new[] { ("CM vcam1", 10), ("CM vcam1 Noise", 5), ("CM vcam2 Near Cinematic", 9), ("CM vcam2 Noise", 9), ("CM vcam2 Near Weapon", 3) })
                Obj(name).Add<CinemachineVirtualCamera>(("m_Priority", priority));
            var targetGroup = Obj("Target Group").AddComponent<CinemachineTargetGroup>();
            Obj("Camera", Obj("Finishing Render").transform).AddComponent<Camera>();

            // ColdWeapon.PlayEffect walks it by index: 0 its camera; 1/0 the fading backdrop, whose
            // child is the level-up text; 1/1 the sparks.
            var effect = Obj("Effect Evolution Weapon", null, new Vector3(0, 888, 0));
            Obj("Camera", effect.transform).AddComponent<Camera>();
            var canvas = Obj("Canvas", effect.transform);
            var backdrop = Obj("Backdrop", canvas.transform);
            backdrop.Image().color = new Color(0, 0, 0, 0);
            var levelUp = Tmp("Level Up", backdrop.transform, "LEVEL UP!").gameObject;
            levelUp.Animator(new RuntimeAnimatorController("Level Up", "Show").Transition("Hide", "Hide"));
            levelUp.AddComponent<AnimationSpeedKeeper>();
            levelUp.SetActive(false);
            Particles("Sparks", canvas.transform);

            var player = Player();
            targetGroup.m_Targets = new[] { new CinemachineTargetGroup.Target { target = player.transform, weight = 1, radius = 2 } };
            var ui = Ui(player, pull, endless ? "Endless" : "Map " + number);

            // A list of its own: PoolObjects adds the prefabs it meets to it.
            Obj("PoolObjects").Add<PoolObjects>(("prefabs", new List<GameObject>(EnemyAssets.PoolPrefabs)), ("initCount", 3));
            Obj("Blood").Add<Blood>(("bloodsBurst", EnemyAssets.BloodsBurst), ("bloodsSimple", EnemyAssets.BloodsSimple), ("bloodsFlows", EnemyAssets.BloodsFlows));
            Obj("SpecialEffect3").Add<SpecialEffect3>(("effects", new[] { hitEffect }));
            var shots = Obj("OneShotPull");
            Obj("Shot", shots.transform).AddComponent<AudioSource>().clip = Clip("Shot");
            shots.AddComponent<OneShotPull>();

            // The scenery's helpers: a banner whose frames an animation steps, an explosion that
            // clears itself at the start.
            var banner = Obj("Banner", null, new Vector3(-4, 3, 0));
            banner.AddComponent<SpriteRenderer>().sprite = Sprite("Banner 1");
            banner.Add<FrameSwitcher>(("frames", new[] { Sprite("Banner 1"), Sprite("Banner 2"), Sprite("Banner 3") }));
            Particles("Explosion", null).gameObject.AddComponent<ExplosionScript>();
            return (ui, battleground);
        }

        static Player Player()
        {
            var g = Obj("Player", null, new Vector3(0, 1, 0));
            g.tag = "Player";
            GameAssets.AddPlayerStats(g);
            g.Animator(GameAssets.PlayerOverride);
            g.AddComponent<Rigidbody2D>();
            g.AddComponent<CircleCollider2D>().radius = 1;
            // At the feet, on the ground's top.
            Obj("GroundCheck", g.transform, new Vector3(0, -1, 0));
            var effects = Obj("Effects", g.transform);
            var dust = Obj("Dust", effects.transform);
            dust.Animator(new RuntimeAnimatorController("Dust", "Dust"));
            effects.Add<DustSwitchAnimation>(("dustObj", dust), ("animatorOverrideController", new AnimatorOverrideController { name = "Dust Override" }),
                ("anim", new AnimationClip("Dust Run")));
            Obj("WeaponSpell", g.transform);
            Obj("Spells", g.transform);
            Obj("EffectPosition", g.transform, new Vector3(1, 0, 0));
            Obj("Hip", Obj("Bones", g.transform).transform);

            // The cold weapon: its collider is off until an attack clip switches it on; child 0 the
            // held sprite, 3 the copy dropped at death.
            var sword = Obj("SwordRed", g.transform, new Vector3(1.2f, 0, 0));
            sword.tag = "weapon";
            sword.AddComponent<BoxCollider2D>().Set(("size", new Vector2(3, 2)), ("enabled", false));
            Obj("Weapon", sword.transform).AddComponent<SpriteRenderer>();
            Particles("Trail", sword.transform);
            Particles("Aura", sword.transform);
            Obj("Dropped Weapon", sword.transform, false).AddComponent<SpriteRenderer>();
            var weapon = sword.AddComponent<ColdWeapon>();

            g.AddComponent<PlayerInput>();
            var player = g.Add<Player>(("equipment", GameAssets.Preset), ("animatorDeath", GameAssets.PlayerDeath),
                ("animatorOverrideController", GameAssets.PlayerOverride), ("whatIsGround", (LayerMask)(1 << 8)), ("isMove", true),
                ("flip_on", true), ("Effects_on", true), ("currentWeapon", weapon), ("maxSpeed", 10f), ("jumpForce", 40f));
            var allTypes = (Wrag[])Enum.GetValues(typeof(Wrag));
            g.Add<FinishingSystem>(("countSoulToRage", 3), ("timeScale", 0.3f), ("finishingAnimators", new[] { "Scythe", "Shovel" }.Select(w => new FinishingSystem.FinishingAnimators
            {
                name = w,
                pairsAnimators = new List<FinishingSystem.AnimatorsPair> { new FinishingSystem.AnimatorsPair {
                    playerAnimator = new RuntimeAnimatorController(w + " Finishing", "Finishing"), enemyAnimator = EnemyAssets.EnemyFinishing,
                    distanceToEnemy = 2, enemyTypes = allTypes } },
            }).ToList()));
            g.Add<KeyCombo>(("buttons", new[] { "down", "up" }), ("allowedTimeBetweenButtons", 0.4f));
            return player;
        }

        // The UI object comes before its panels: its Awake hides the result panels before they wake.
        static UI Ui(Player player, PullOfDeath pull, string title)
        {
            var ui = Obj("UI").AddComponent<UI>();
            var hud = Obj("HUD", ui.transform).transform;
            Text("TimerObject", hud);
            Tmp("Level Title", hud, title).gameObject.AddComponent<VertexShakeB>();
            var health = Obj("Healthbar", hud);
            health.Add<Healthbar>(("bar", Bar("Bar", health.transform)));
            var rage = Obj("Ragebar", hud);
            rage.Add<Ragebar>(("bar", Bar("Bar", rage.transform)), ("glow", Obj("Glow", rage.transform)));
            var joystick = Obj("Joystick", hud);
            joystick.Image().rectTransform.sizeDelta = new Vector2(200, 200);
            Obj("Knob", joystick.transform).Image();
            joystick.AddComponent<InputJoystick>();

            // Press and release of the attack button set Player.Action.
            var attack = Obj("Btn_Attack", hud);
            attack.Image();
            var trigger = attack.AddComponent<EventTrigger>();
            foreach (var (id, on) in new[] { (EventTriggerType.PointerDown, true), (EventTriggerType.PointerUp, false) })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddPersistentListener(player, "set_Action", on);
                trigger.triggers.Add(entry);
            }
            Button("Btn_Jump", hud, player.GetComponent<PlayerInput>(), "Jumping");
            foreach (var (name, type, state) in new[] { ("Btn_Weapon_Spell", ItemsEnum.weapon, "Weapon_Spell"), ("Btn_Spell1", ItemsEnum.spell1, "Spell2"), ("Btn_Spell2", ItemsEnum.spell2, "Spell3") })
            {
                var b = Button(name, hud, player, "SpecialHit", state);
                b.gameObject.Add<SpellButton>(("equipmentPreset", GameAssets.Preset), ("ButtonSpellImage", Obj("Icon", b.transform).Image()),
                    ("Timer", Tmp("Timer", b.transform)), ("itemsTipe", type));
            }
            var bottle = Button("Btn_Bottle", hud, null, null);
            bottle.OnClick(bottle.gameObject.Add<Bottle>(("bottle", GameAssets.Bottle), ("iconBottle", Obj("Icon", bottle.transform).Image()),
                ("txtCountBottle", Tmp("Count", bottle.transform))), "UseBottle");
            var bossBar = Obj("Healthbar Boss", hud, false);
            bossBar.Add<EnemyHB>(("bar", Bar("Bar", bossBar.transform)));
            Button("btn Change Color Blood", hud, ui, "ShowPanelChangeColorBlood");
            Text("devText", hud).gameObject.Add<devText>(("deth", pull));
            var flash = Obj("Damage Flash", hud);
            flash.Image().color = new Color(1, 0, 0, 0);
            flash.Animator(new RuntimeAnimatorController("Damage Flash", "Idle").Transition("On", "Flash"));
            flash.AddComponent<PlayerDamageEffect>();
            Button("Btn_Pause", hud, ui, "OnPause");
            // Covers the screen until the first tap starts the game.
            var cover = Obj("Start Cover", hud);
            cover.Image().color = new Color(0, 0, 0, 0);
            cover.AddComponent<StartGameTracker>();

            // Switches itself off as it wakes.
            var pause = Obj("PanelPause", ui.transform);
            pause.AddComponent<FitterEnableGameobjekt>();
            pause.Image();
            var holder = Obj("Buttons", pause.transform);
            var panelPause = pause.Add<PanelPause>(("holderButtons", holder.Image()), ("joystick", joystick), ("btnAttack", attack));
            Button("Resume", holder.transform, panelPause, "Resume");
            Button("Restart", holder.transform, panelPause, "Restart");
            Button("Menu", holder.transform, panelPause, "LoadMenu");

            var completed = CompletedPanel("PanelLevelCompleted", ui.transform, true);
            var over = Obj("PanelGameOver", ui.transform);
            over.Image();
            var gameOver = over.Add<PanelGameOver>(("txtGameOverMessage", Tmp("Message", over.transform)));
            Button("Restart", over.transform, gameOver, "Restart");
            Button("Maps", over.transform, gameOver, "LoadMaps");
            var menu = Button("Menu", over.transform, null, null);
            menu.OnClick(menu.gameObject.AddComponent<GoInMeno>(), "goMenu");
            return ui.Set(("panelPause", pause), ("panelLevelCompleted", completed), ("panelGameOver", over), ("panelChangeColorBlood", ColorPanel));
        }

        static Image Bar(string name, Transform parent)
        {
            var bar = Obj(name, parent).Image();
            bar.rectTransform.sizeDelta = new Vector2(300, 30);
            return bar;
        }

        // The level-complete panel, and the endless level's panel made the same way.
        static GameObject CompletedPanel(string name, Transform ui, bool active)
        {
            var panel = Obj(name, ui, active);
            panel.Image();
            var t = panel.transform;
            var completed = panel.Add<LevelCompleted>(("txtEarnedCoins", Tmp("Coins", t)), ("txtEarnedFearter", Tmp("Fearters", t)),
                ("txtExperience", Tmp("Experience", t)), ("txtDestroyedEnemies", Tmp("Destroyed Enemies", t)), ("txtLevel", Tmp("Level", t)),
                ("fillBarOrigin", Obj("Bar Origin", t).Image()), ("fillBarNew", Obj("Bar New", t).Image()));
            Button("Restart", t, completed, "Restart");
            Button("Maps", t, completed, "LoadMaps");
            return panel;
        }
    }
}
