// The assets both the menu and the levels use, made once as the project holds them: the shop's items
// (weapons with their evolutions' controllers, sprites and weapon spells, spells, the bottle), the
// player's equipment preset, the blood colour sets, the player's base stats. Art and sound are blank.
using Items;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class GameAssets
    {
        public static Items.Weapon Scythe, Shovel;
        public static Spell FireWave, DarkStorm;
        public static Items.Bottle Bottle;
        public static EquipmentPreset Preset;
        public static ColorBloodHolder BloodColors;
        public static AnimatorOverrideController PlayerOverride;
        public static RuntimeAnimatorController PlayerDeath;
        public static GameObject PlayerBase;

        public const float PlayerHp = 100, PlayerRegen = 1, PlayerArmor = 0, PlayerDamageFactor = 1;

        // Made inside Engine.Assets: none of it lives in a scene.
        public static void Create()
        {
            PlayerOverride = new AnimatorOverrideController { name = "Custom" };
            PlayerDeath = new RuntimeAnimatorController("Death", "Death");
            PlayerBase = Obj("Player");
            AddPlayerStats(PlayerBase);

            Scythe = Asset<Items.Weapon>("Scythe", w => WeaponItem(w, "Scythe", 0, 10, StormOfSwords()));
            Shovel = Asset<Items.Weapon>("Shovel", w => WeaponItem(w, "Shovel", 300, 15, ShovelThrow()));
            FireWave = Asset<Spell>("Fire Wave", s => SpellItem(s, "Fire Wave", Currency.Coins, 200, 3));
            DarkStorm = Asset<Spell>("Dark Storm", s => SpellItem(s, "Dark Storm", Currency.Fearters, 5, 4));
            Bottle = Asset<Items.Bottle>("Bottle", b =>
            {
                b.titleName = "Bottle";
                b.iconItem = Sprite("Bottle Icon");
                b.price = 50;
                b.requiredLevel = 2;
                b.regenerationPercent = 30;
            });
            Preset = Asset<EquipmentPreset>("Player Preset", p =>
            {
                p.weapon = Scythe;
                p.bottle = Bottle;
            });
            BloodColors = Asset<ColorBloodHolder>("Blood Colors", h => h.colorSets = new System.Collections.Generic.List<ColorBloodHolder.ColorSet>
            {
                new ColorBloodHolder.ColorSet { name = "Red", colors = new[] { new Color(0.6f, 0, 0), new Color(0.9f, 0.1f, 0.1f), new Color(0.4f, 0, 0) } },
                new ColorBloodHolder.ColorSet { name = "Green", colors = new[] { new Color(0, 0.6f, 0), new Color(0.2f, 0.9f, 0.2f) } },
                new ColorBloodHolder.ColorSet { name = "Blue", colors = new[] { new Color(0, 0, 0.7f), new Color(0.2f, 0.4f, 1f) } },
            });
        }

        // The player's base stats, as the level's player and the menu's upgrades read them.
        public static Stats AddPlayerStats(GameObject g) => g.Add<Stats>(
            ("healtPoint", PlayerHp), ("healthRegen", PlayerRegen), ("armor", PlayerArmor), ("damageFactor", PlayerDamageFactor));

        // A weapon's three evolutions: controllers named after the weapon, whose states leave through
        // AnimationStateTracker (the clips are controller name + state: ScytheAtack_1).
        static void WeaponItem(Items.Weapon w, string name, int price, float damage, GameObject weaponSpell)
        {
            w.titleName = name;
            w.iconItem = Sprite(name + " Icon");
            w.price = price;
            w.requiredLevel = price > 0 ? 1 : 0;
            w.currency = Currency.Coins;
            w.damage = damage;
            w.expToNextLevel = 1;
            w.SpellColDown = 5;
            w.Weaponspell = weaponSpell;
            w.SoundEffect = new[] { Clip(name + " Swing 1"), Clip(name + " Swing 2") };
            w.WeaponSpellMainSound = Clip(name + " Spell");
            w.sprites = new[] { Sprite(name + " 1"), Sprite(name + " 2"), Sprite(name + " 3") };
            w.runtimeAnimator = new RuntimeAnimatorController[3];
            for (int i = 0; i < 3; i++)
            {
                var c = new RuntimeAnimatorController(i == 0 ? name : name + " Evo" + (i + 1), "Idle");
                c.behaviours.Add(ScriptableObject.CreateInstance<AnimationStateTracker>());
                w.runtimeAnimator[i] = c;
            }
        }

        static void SpellItem(Spell s, string name, Currency currency, int price, int cooldown)
        {
            s.titleName = name;
            s.iconItem = Sprite(name + " Icon");
            s.currency = currency;
            s.price = price;
            s.requiredLevel = 1;
            s.SpellColDown = cooldown;
            s.spellClip = new AnimationClip(name);
            // The spell's object: a weapon whose collider its animation switches on.
            s.spell = Obj(name);
            s.spell.tag = "weapon";
            s.spell.AddComponent<BoxCollider2D>().Set(("size", new Vector2(4, 2)), ("enabled", false));
            s.spell.Add<Spells>(("spellDamage", 25f));
        }

        // The scythe's weapon spell: swords that its animation switches on around the player.
        static GameObject StormOfSwords()
        {
            var storm = Obj("Storm Of Swords", null, false);
            storm.Add<SwordsSpawn>(("sound", Clip("Swords")), ("Size", new Vector2(3, 2)), ("x", 1f));
            for (int i = 0; i < 3; i++)
            {
                var sword = Obj("Sword", storm.transform);
                sword.tag = "weapon";
                sword.AddComponent<SpriteRenderer>().sprite = Sprite("Sword");
                sword.AddComponent<BoxCollider2D>();
                sword.Add<WeaponSpell>(("spellDamage", 20f));
            }
            return storm;
        }

        // The shovel's weapon spell: it throws a shovel from its hand when its animation switches it on.
        static GameObject ShovelThrow()
        {
            var thrown = Obj("Thrown Shovel");
            thrown.tag = "weapon";
            thrown.AddComponent<SpriteRenderer>();
            thrown.AddComponent<BoxCollider2D>();
            thrown.Add<ShovelSpell>(("spellDamage", 30f));
            var spawn = Obj("Shovel Throw", null, false);
            var hand = Obj("Hand", spawn.transform, new Vector3(1, 0.5f, 0));
            spawn.Add<ShovelSpawn>(("prefub", thrown), ("weapon", hand.transform));
            return spawn;
        }
    }
}
