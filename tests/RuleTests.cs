// The rules, branches and error paths the jobs rest on: timers, the collider reduction, armour and
// damage, the event bus, the saves, weapon and player levels, rage, purchases and the equipment slots.
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;
using static Collider2DOptimization.ShapeOptimizationHelper;

namespace Tests
{
    /// <summary>
    /// Each fact inherits the fresh start from Play, so no fact depends on what an earlier one left
    /// in the statics or in PlayerPrefs.
    /// </summary>
    public class RuleTests : Play
    {
        /// <summary>
        /// A bare IDestroyable whose Destroy only counts calls, so the fact can see how often Stats
        /// asks for destruction without needing a scene or any effects.
        /// </summary>
        class Target : MonoBehaviour, IDestroyable
        {
            /// <summary>
            /// Stays 0 until health reaches zero, then rises by one for each Destroy call.
            /// </summary>
            public int destroyed;
            public void Destroy(Vector3 direction) => destroyed++;
        }

        // Jobs 13, 20, 22, 26: the level timer counts down or up, the spell cooldown counts down.
        [Fact]
        public void TimersCountAcrossBordersAndStopAtZero()
        {
            // Worked example: 1:02.100 minus sixty frames of 1/60 s is one second, leaving
            // 1:01.100, which FormattedTime prints as "01:01" because it shows minutes and seconds
            // only.
            var down = new GameTime2 { Minute = 1, Second = 2, Millisecond = 100 };
            for (int i = 0; i < 60; i++) down.DeleteTime(1 / 60f);
            Assert.Equal("01:01", down.FormattedTime());
            for (int i = 0; i < 60; i++) down.DeleteTime(1 / 60f);
            Assert.Equal("01:00", down.FormattedTime());
            int frames = 0;
            // The 7200-frame cap, two minutes at 60 frames a second, ends the loop if the timer
            // never lands on exactly zero, so a wrong countdown fails the range check instead of
            // hanging.
            while (!(down.Minute == 0 && down.Second == 0 && down.Millisecond == 0) && frames < 7200)
            {
                down.DeleteTime(1 / 60f);
                // Borrowing from the minute when seconds run out must never push Minute below
                // zero.
                Assert.True(down.Minute >= 0, down.FormattedTime());
                frames++;
            }
            // A sum of sixtieths of a second is not exact in float, so the frame count is accepted
            // within two frames either way.
            Assert.InRange(frames, 61 * 60 - 2, 61 * 60 + 2);

            // A default GameTime2 starts at zero; 62 one-second steps must carry into the minute,
            // giving 1 minute 2 seconds.
            var up = new GameTime2();
            for (int i = 0; i < 62; i++) up.AddTime(1);
            Assert.Equal((1, 2), (up.Minute, up.Second));
            Assert.Equal("01:02", up.FormattedTime());
            // Both fields are padded to two digits with a colon between them.
            Assert.Equal("12:30", new GameTime2 { Minute = 12, Second = 30 }.FormattedTime());

            // OnlySecondDeleteTime counts down seconds alone; one second of frames takes 3 to 2,
            // which FormattedSecond prints as "02".
            var cooldown = new GameTime2 { Second = 3 };
            for (int i = 0; i < 60; i++) cooldown.OnlySecondDeleteTime(1 / 60f);
            Assert.Equal("02", cooldown.FormattedSecond());
            // Ten more seconds overrun the 2 that remain, so Second must stop at 0 rather than go
            // negative.
            for (int i = 0; i < 600; i++) cooldown.OnlySecondDeleteTime(1 / 60f);
            Assert.Equal(0, cooldown.Second);
        }

        // Job 31: Douglas-Peucker keeps the ends and the far points, drops those within tolerance.
        [Fact]
        public void ReductionKeepsEndsAndFarPoints()
        {
            // Point (2,3) lies 3 away from the segment (0,0)–(4,0); the comparison is made to 5
            // decimal places.
            Assert.Equal(3, PerpendicularDistance(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, 3)), 5);

            var line = new List<Vector2> { new(0, 0), new(1, 0.1f), new(2, 0), new(3, 3), new(4, 0) };
            // Trace at tolerance 0.5: (3,3) is farthest from the chord (0,0)–(4,0), at a distance
            // of 3, so it is kept and splits the line. On (0,0)–(3,3), the point (2,0) lies about
            // 1.41 away and is kept. On (0,0)–(2,0), the point (1,0.1) is only 0.1 away and is
            // dropped.
            Assert.Equal(new List<Vector2> { new(0, 0), new(2, 0), new(3, 3), new(4, 0) }, DouglasPeuckerReduction(line, 0.5));
            // At 0.05 tolerance the 0.1 offset is too far to drop, so all five points stay.
            Assert.Equal(5, DouglasPeuckerReduction(line, 0.05).Count);

            var two = new List<Vector2> { new(0, 0), new(1, 1) };
            // A list of two points comes back as the same instance, not a copy.
            Assert.Same(two, DouglasPeuckerReduction(two, 0.5));

            // A closed ring whose first and last points coincide; the corners must survive, along
            // with both ends, while the nearly straight midpoint of the bottom edge is dropped.
            var closed = new List<Vector2> { new(0, 0), new(2, 0.01f), new(4, 0), new(4, 4), new(0, 4), new(0, 0) };
            var reduced = DouglasPeuckerReduction(closed, 0.5);
            Assert.Equal(new Vector2(0, 0), reduced[0]);
            Assert.Equal(new Vector2(0, 0), reduced[reduced.Count - 1]);
            Assert.Contains(new Vector2(4, 0), reduced);
            Assert.Contains(new Vector2(4, 4), reduced);
            Assert.DoesNotContain(new Vector2(2, 0.01f), reduced);
        }

        // Jobs 15, 17: armour takes off less and less of the damage; health at or below 0 destroys.
        [Fact]
        public void ArmourDiminishesDamageAndZeroHealthDestroys()
        {
            // Zero armour passes the damage through unchanged.
            Assert.Equal(10f, Stats.CalculationArmor(0, 10));
            float a1 = Stats.CalculationArmor(1, 10), a2 = Stats.CalculationArmor(2, 10), a10 = Stats.CalculationArmor(10, 10);
            Assert.True(10 > a1 && a1 > a2 && a2 > a10 && Stats.CalculationArmor(1000, 10) > 0);
            // Diminishing returns: the first armour point removes more damage than the second, and
            // even 1000 points leave some damage through.
            Assert.True(10 - a1 > a1 - a2);

            var g = new GameObject("Target");
            var target = g.AddComponent<Target>();
            var stats = g.AddComponent<Stats>();
            // Worked example: 9.5 damage leaves 0.5 health and nothing happens; the next 0.5
            // brings health to exactly 0, which already counts as destroyed.
            stats.healtPoint = 10;
            stats.OnDamage(9.5f);
            Assert.Equal(0, target.destroyed);
            stats.OnDamage(0.5f);
            Assert.Equal(1, target.destroyed);
            // Health is already at or below zero, and another hit calls Destroy again, so the
            // count goes to 2.
            stats.OnDamage(1);
            Assert.Equal(2, target.destroyed);
        }

        // Jobs 15, 17, 18: the event bus hands each event to the listeners of its key and argument type.
        [Fact]
        public void EventsReachOnlyListenersOfTheirKeyAndType()
        {
            Do("load Menu");
            var got = new List<string>();
            // The int listener is kept in a variable because StopListening needs that same
            // delegate instance to remove it.
            UnityEngine.Events.UnityAction<int> onInt = i => got.Add("int " + i);
            EventSystem.StartListening(EventKey.NextWave, onInt);
            EventSystem.StartListening<float>(EventKey.NextWave, f => got.Add("float " + f));
            EventSystem.StartListening(EventKey.NextWave, () => got.Add("none"));

            // One key with three argument types: each trigger reaches only the listener whose type
            // matches, so the three calls yield one entry apiece, in order.
            EventSystem.TriggerEvent(EventKey.NextWave, 5);
            EventSystem.TriggerEvent(EventKey.NextWave, 2f);
            EventSystem.TriggerEvent(EventKey.NextWave);
            Assert.Equal(new[] { "int 5", "float 2", "none" }, got);

            EventSystem.StopListening(EventKey.NextWave, onInt);
            // Once the int listener is removed, an int trigger reaches nobody; the float and
            // no-argument listeners ignore it, so the count stays at 3.
            EventSystem.TriggerEvent(EventKey.NextWave, 6);
            Assert.Equal(3, got.Count);

            // RegenHP has no listeners here; each trigger must write exactly one log line, and
            // NoExceptions checks that neither line is an exception or an error.
            int logs = Log.Count;
            EventSystem.TriggerEvent(EventKey.RegenHP);
            EventSystem.TriggerEvent(EventKey.RegenHP, 1f);
            Assert.Equal(logs + 2, Log.Count);
            NoExceptions();
        }

        // Jobs 2, 5, 9, 12: GameData sizes the maps; maps, experience, equipment and stats survive a restart.
        [Fact]
        public void SavesParseGameDataAndRoundTrip()
        {
            Do("load Menu");
            // On a fresh prefs file, reading GameData while the Menu loads sizes the map arrays at
            // 5 and sets BOSS to 4.
            Assert.Equal(5, SaveController.accessToMaps.Length);
            Assert.Equal(4, SaveController.BOSS);
            // Only the first map is open on a fresh prefs file, and coins and volume read their
            // starting values.
            Assert.Equal(new[] { true, false, false, false, false }, SaveController.accessToMaps);
            Assert.Equal(5200, SaveController.LoadCoins());
            Assert.Equal(1, SaveController.LoadVolume());

            SaveController.accessToMaps[2] = true;
            SaveController.completedMaps[1] = true;
            UpgradeSystem.exp = 37;
            SaveController.SaveData();
            // Awake runs again and exp is zeroed, as on a restart, so the assertions below hold
            // only if LoadData reads the values back from PlayerPrefs.
            Get<SaveController>("SaveController").Awake();
            UpgradeSystem.exp = 0;
            SaveController.LoadData();
            Assert.Equal(new[] { true, false, true, false, false }, SaveController.accessToMaps);
            Assert.Equal(new[] { false, true, false, false, false }, SaveController.completedMaps);
            Assert.Equal(37, UpgradeSystem.exp);

            var preset = GameAssets.Preset;
            preset.weapon = GameAssets.Shovel;
            preset.spell_1 = null;
            preset.spell_2 = GameAssets.DarkStorm;
            SaveController.SaveEquipment(preset);
            // Equipment is stored under the preset's name as weapon, spell 1 and spell 2 joined by
            // ';' with a trailing ';', and an empty slot is written as null.
            Assert.Equal("Shovel;null;Dark Storm;", PlayerPrefs.GetString(preset.name));
            preset.weapon = GameAssets.Scythe;
            preset.spell_1 = GameAssets.FireWave;
            preset.spell_2 = null;
            // Loading finds each item by name in the given list, overwrites all three slots and
            // restores the null slot as empty.
            SaveController.LoadEquipment(preset, new List<Item> { GameAssets.Scythe, GameAssets.Shovel, GameAssets.FireWave, GameAssets.DarkStorm });
            Assert.Equal((GameAssets.Shovel, (Items.Spell)null, GameAssets.DarkStorm), (preset.weapon, preset.spell_1, preset.spell_2));

            SaveController.SaveHP(57.9f);
            // HP is stored as an int by truncation: 57.9 becomes 57, not 58.
            Assert.Equal(57, PlayerPrefs.GetInt("hp"));
        }

        // Jobs 7, 19: weapon experience levels only past the need, carries the rest, evolves up to 3, is saved.
        [Fact]
        public void WeaponLevelsAndEvolvesUpToThree()
        {
            var w = GameAssets.Shovel;
            w.expToNextLevel = 10;
            w.unlocked = true;
            var evolved = new List<Items.Weapon>();
            // Reaching exactly the 10 that is needed does not level; the next 5 pass it and carry
            // the 5 left over into the next level.
            w.AddExp(10, evolved.Add);
            Assert.Equal((1, 10f), (w.currentLvl, w.exp));
            w.AddExp(5, evolved.Add);
            Assert.Equal((2, 5f), (w.currentLvl, w.exp));
            w.AddExp(16, evolved.Add);
            // Reaching level 3 still leaves evolution at 1 with no callback; the callback fires
            // once, at the step that reaches level 4 and evolution 2.
            Assert.Equal((3, 1, 0), (w.currentLvl, w.evolutionLvl, evolved.Count));
            w.AddExp(30, evolved.Add);
            Assert.Equal((4, 1f, 2), (w.currentLvl, w.exp, w.evolutionLvl));
            Assert.Equal(new[] { w }, evolved);

            w.currentLvl = 9;
            w.evolutionLvl = 3;
            // Evolution 3 is the top, so reaching level 10 raises the level but neither evolves
            // again nor calls back.
            w.AddExp(90, evolved.Add);
            Assert.Equal((10, 3, 1), (w.currentLvl, w.evolutionLvl, evolved.Count));
            // The save string holds, in order: unlocked, level, exp and evolution, keyed by the
            // weapon's name.
            Assert.Equal("True;10;1;3", PlayerPrefs.GetString("Shovel"));

            w.currentLvl = w.evolutionLvl = 1;
            w.exp = 0;
            // The fields are wiped first, so LoadData can only restore them by parsing that
            // string.
            w.LoadData();
            Assert.Equal((10, 1f, 3), (w.currentLvl, w.exp, w.evolutionLvl));
        }

        // Job 18: kills fill rage up to its cap; finishing animators are chosen by weapon and enemy type.
        [Fact]
        public void RageCapsAtCountAndFinishingPairsMatchWeaponAndEnemy()
        {
            Do("load map1");
            // Each EnemyDestroyed event adds rage until it reaches 3, where it stops; the stunning
            // attack switches on at the third kill and stays on.
            for (int kill = 1; kill <= 4; kill++)
            {
                EventSystem.TriggerEvent(EventKey.EnemyDestroyed);
                Assert.Equal((System.Math.Min(kill, 3), kill >= 3), (FinishingSystem.ragePoint, FinishingSystem.enableStunningAttack));
            }

            FinishingSystem.AnimatorsPair Pair(string name, params Wrag[] types)
                => new FinishingSystem.AnimatorsPair { playerAnimator = new RuntimeAnimatorController(name, "Finishing"), enemyTypes = types };
            var shovel = Pair("Shovel", Wrag.Enemy2);
            var scythe1 = Pair("Scythe 1", Wrag.Enemy1);
            var scythe2 = Pair("Scythe 2", Wrag.Enemy3, Wrag.Enemy2);
            var player = Get<Player>("Player");
            // The player's finishing table is replaced with two groups named after weapons, one
            // holding one pair and the other two.
            player.GetComponent<FinishingSystem>().Set(("finishingAnimators", new List<FinishingSystem.FinishingAnimators>
            {
                new() { name = "Shovel", pairsAnimators = new() { shovel } },
                new() { name = "Scythe", pairsAnimators = new() { scythe1, scythe2 } },
            }));
            var enemy = Object.Instantiate(Resources.Load<GameObject>("Enemies/Enemy2")).GetComponent<Enemy>();
            // An animator name with an evolution suffix must still select the Scythe group.
            player.animatorName = "Scythe Evo2";
            // Within a group, the pair listing the enemy's type is chosen; renaming the enemy
            // changes the result, so the type is read from its name.
            Assert.Equal(scythe2, FinishingSystem.GetAnimators(enemy));
            enemy.name = "Enemy3";
            Assert.Equal(scythe2, FinishingSystem.GetAnimators(enemy));
            enemy.name = "Zombie";
            Assert.Equal(scythe1, FinishingSystem.GetAnimators(enemy));
            enemy.name = "Enemy4";
            // When no pair matches, the result's playerAnimator is null.
            Assert.Null(FinishingSystem.GetAnimators(enemy).playerAnimator);
            enemy.name = "Enemy2";
            player.animatorName = "Shovel";
            Assert.Equal(shovel, FinishingSystem.GetAnimators(enemy));
        }

        // Job 8: player experience crosses several levels at once; upgrades read the base stats until saved.
        [Fact]
        public void PlayerLevelsAndUpgradesFallBackToBaseStats()
        {
            // Worked example: 350 exp crosses two levels at once, leaving 50 and giving 2 learning
            // points. Adding 250 makes 300, exactly one more level, with nothing left over.
            UpgradeSystem.AddExp(350);
            Assert.Equal((3, 2, 50), (UpgradeSystem.level, PlayerPrefs.GetInt("learningPoints"), PlayerPrefs.GetInt("exp")));
            UpgradeSystem.AddExp(250);
            Assert.Equal((4, 3, 0), (UpgradeSystem.level, PlayerPrefs.GetInt("learningPoints"), UpgradeSystem.exp));

            Do("load Menu");
            var upgrades = Get<UpgradeSystem>("Upgrades");
            // With nothing saved, each property reads the base stat from GameAssets.
            Assert.Equal(GameAssets.PlayerHp, upgrades.GetValueProperty(Property.HitPoints));
            Assert.Equal(GameAssets.PlayerRegen, upgrades.GetValueProperty(Property.HealthRegen));
            // An upgrade adds 0.5 to the current value and saves the total under "damageFactor".
            upgrades.UpgradeProperty(Property.DamageFactor, 0.5f);
            Assert.Equal(GameAssets.PlayerDamageFactor + 0.5f, upgrades.GetValueProperty(Property.DamageFactor));
            Assert.Equal(GameAssets.PlayerDamageFactor + 0.5f, PlayerPrefs.GetFloat("damageFactor"));
        }

        // Jobs 4, 6: a purchase without enough money changes nothing.
        [Fact]
        public void PurchaseWithoutEnoughMoneyChangesNothing()
        {
            Do("load Menu");
            // Worked example: 100 coins is too little for any of the three items, so every
            // purchase must be refused.
            SaveController.SaveCoins(100);
            GameAssets.Shovel.Buy();
            GameAssets.DarkStorm.Buy();
            // The handler's count is raised to 3 before buying, yet the Bottle's own count must
            // still be 0 once the purchase is refused.
            BottleBuyHandler.GetHandler(GameAssets.Bottle).count = 3;
            GameAssets.Bottle.Buy();
            Assert.Equal((100, 0), (SaveController.LoadCoins(), SaveController.LoadFearters()));
            Assert.False(GameAssets.Shovel.unlocked || GameAssets.DarkStorm.unlocked);
            Assert.Equal(0, GameAssets.Bottle.count);
            // A refused purchase writes nothing to PlayerPrefs, not even a zero.
            foreach (var key in new[] { "Shovel", "Dark Storm", "Bottle", "fearters" }) Assert.False(PlayerPrefs.HasKey(key), key);
            // The buy button stays visible because the item is still locked.
            Assert.True(Obj("Buy Shovel").activeSelf);
        }

        // Job 5: a locked item can't be equipped; spells fill the first free slot, a second tap takes one off.
        [Fact]
        public void LockedItemsRefuseAndSpellSlotsFillInOrder()
        {
            Do("load Menu");
            var preset = GameAssets.Preset;
            // Shovel is still locked on a fresh prefs file, so Select leaves the Scythe equipped.
            GameAssets.Shovel.Select();
            Assert.Equal(GameAssets.Scythe, preset.weapon);

            // A spell in neither slot, made only for this fact.
            var third = ScriptableObject.CreateInstance<Items.Spell>();
            third.name = "Third";
            preset.SetSpell(GameAssets.FireWave);
            preset.SetSpell(GameAssets.DarkStorm);
            Assert.Equal((GameAssets.FireWave, GameAssets.DarkStorm), (preset.spell_1, preset.spell_2));
            // With both slots full, a new spell is refused and changes nothing.
            preset.SetSpell(third);
            Assert.Equal((GameAssets.FireWave, GameAssets.DarkStorm), (preset.spell_1, preset.spell_2));
            // Tapping an equipped spell removes it and leaves its slot empty; the other spell
            // stays where it is.
            preset.SetSpell(GameAssets.FireWave);
            Assert.Equal(((Items.Spell)null, GameAssets.DarkStorm), (preset.spell_1, preset.spell_2));
            // A new spell fills the first free slot, which is now slot 1.
            preset.SetSpell(third);
            Assert.Equal((third, GameAssets.DarkStorm), (preset.spell_1, preset.spell_2));
            // Each SetSpell saves the preset, so the last layout is already in PlayerPrefs.
            Assert.Equal("Scythe;Third;Dark Storm;", PlayerPrefs.GetString(preset.name));
        }
    }
}
