// The enemies' prefabs, registered under Resources/Enemies as the spawners load them, and what a hit and
// a kill leave: splashes, bloods, the soul, the stunned label.
using System.Collections.Generic;
using System.Linq;
using Anima2D;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class EnemyAssets
    {
        public static GameObject Boss, Soul, StunnedLabel;
        public static List<GameObject> PoolPrefabs;
        public static GameObject[] BloodsBurst, BloodsSimple, BloodsFlows;
        public static List<ParticleSystem> BloodParticles;
        public static RuntimeAnimatorController EnemyFinishing;

        // Made inside Engine.Assets: none of it lives in a scene.
        public static void Create()
        {
            EnemyFinishing = new RuntimeAnimatorController("Enemy Finishing", "Finished");

            // The soul flies from the body to the weapon along curves bent by these keys.
            Soul = Obj("Soul");
            Soul.AddComponent<SpriteRenderer>().sprite = Sprite("Soul");
            Soul.Add<Spirit>(("timeKeys", new[] { 0f, 0.5f, 1f }), ("valueKeys", new[] { 0f, 2f, 0f }),
                ("timeKeys2", new[] { 0f, 0.5f, 1f }), ("valueKeys2", new[] { 0f, -1.5f, 0f }));
            Engine.RegisterResource("Soul", Soul);
            StunnedLabel = Tmp("Stunned Label", null, "Stunned").gameObject;
            Engine.RegisterResource("Stunned Label", StunnedLabel);

            // PoolObjects finds the splashes by their names (Poolable) and the soul by reference.
            PoolPrefabs = System.Enum.GetNames(typeof(Poolable)).Select(n => Particles(n).gameObject).ToList();
            PoolPrefabs.Add(Soul);
            BloodsBurst = Bloods("Blood Burst");
            BloodsSimple = Bloods("Blood Simple");
            BloodsFlows = Bloods("Blood Flow");
            BloodParticles = BloodsBurst.Concat(BloodsSimple).Concat(BloodsFlows).Select(b => b.GetComponent<ParticleSystem>()).ToList();

            Walker(Body<NewEnemy>("Enemy1", Rank.Weak, 30, 5, false));
            Body<StrongEnemy>("Enemy2", Rank.Strong, 80, 15, true);
            Particles("Flame", Body<EnemyFlames>("Enemy3", Rank.Weak, 40, 8, true).transform);

            // The thrower: its gun pools ten stones; the stone in its hand hits once, Shot re-arms it.
            var thrower = Walker(Body<NewEnemy>("Enemy4", Rank.Strong, 50, 10, false));
            var gun = Obj("Gun", thrower.transform, new Vector3(0.5f, 0.5f));
            gun.Add<Gun>(("bullet", Stone(null).transform));
            gun.Add<NewGun>(("bullet", Stone(gun.transform)));

            Body<Boss1Minion>("Minion", Rank.Weak, 20, 5, true);

            var boss = Walker(Body<BossEnemy>("Boss", Rank.Strong, 300, 20, false));
            boss.Set(("GoldMultipler", 3), ("EffectTransform", Obj("Effect Point", boss.transform, new Vector3(1, 0.5f)).transform),
                ("punchSouds", new[] { Clip("Punch 1"), Clip("Punch 2") }), ("othetSounds", new[] { Clip("Roar") }));
            Boss = boss.gameObject;
        }

        static GameObject[] Bloods(string name)
            => new[] { Particles(name + " 1").gameObject, Particles(name + " 2").gameObject };

        // What every enemy has: stats, animator, body and colliders, the children the code finds, and a
        // hip whose limbs become a ragdoll on death. Those that bite through triggers see with the Eye
        // (Sleep switches it off).
        static T Body<T>(string name, Rank rank, float hp, float damage, bool vision) where T : Enemy
        {
            var g = Obj(name);
            g.layer = 12;
            g.Add<Stats>(("healtPoint", hp), ("MinExpPoint", (int)hp / 10), ("MaxExpPoint", (int)hp / 5), ("coins", (int)hp / 5),
                ("damage", damage), ("speed", 2f), ("damageFactor", 1f));
            g.Animator(new RuntimeAnimatorController(name, "Walk"));
            g.AddComponent<Rigidbody2D>().freezeRotation = true;
            g.AddComponent<CircleCollider2D>().radius = 0.6f;
            Obj("GroundCheck", g.transform, new Vector3(0, -1));
            var eye = Obj("Eye", g.transform);
            if (vision) eye.AddComponent<BoxCollider2D>().Set(("isTrigger", true), ("size", new Vector2(8, 3)));

            var hip = Obj("Hip", g.transform, new Vector3(0, 0.2f));
            hip.AddComponent<Rigidbody2D>().simulated = false;
            var parts = new List<Collider2D>();
            var meshes = new List<SpriteMeshInstance>();
            foreach (var (limb, at, tag) in new[] { ("Head", new Vector3(0.2f, 0.6f), "DETACHABLE"), ("Arm", new Vector3(0.4f, 0.1f), "DETACHABLE"), ("Leg", new Vector3(0, -0.6f), "Untagged") })
            {
                var l = Obj(limb, hip.transform, at);
                l.layer = 12;
                l.tag = tag;
                l.AddComponent<Rigidbody2D>().simulated = false;
                parts.Add(l.AddComponent<BoxCollider2D>().Set(("size", new Vector2(0.4f, 0.4f))));
                l.AddComponent<HingeJoint2D>();
                meshes.Add(l.AddComponent<SpriteMeshInstance>());
            }

            var e = g.Add<T>(("Eye", eye), ("ranked", rank), ("animationSpeed", 10f), ("speed", 2f), ("distanceToAttack", 1.7f),
                ("m_WhatIsGround", (LayerMask)(1 << 8)), ("hip", hip.transform), ("meshes", meshes), ("collidersPart", parts));
            Engine.RegisterResource("Enemies/" + name, g);
            return e;
        }

        // NewEnemy and the boss poll the player: they walk up, charge inside VisionX unless the player is
        // above the Hight marker, and bite within maxDistanceToAttack (the boss kicks within the minimum).
        static T Walker<T>(T e) where T : Enemy => e.Set(("Hight", Obj("Hight", e.transform, new Vector3(0, 2.5f)).transform),
            ("current_Speed", 2f), ("chargeSpeed", 1.5f), ("minDistanceToAttack", 0.8f), ("maxDistanceToAttack", 1.7f),
            ("VisionX", 6f), ("VisionY", 3f));

        static EnemyBullet Stone(Transform parent)
        {
            var b = Obj("Stone", parent);
            b.AddComponent<SpriteRenderer>().sprite = Sprite("Stone");
            b.AddComponent<CircleCollider2D>().radius = 0.2f;
            return b.Add<EnemyBullet>(("damage", 10f), ("speed", 8f));
        }
    }
}
