// The Menu scene's jobs (GUIDE.md 1-12), played through the example's Menu as a player taps it.
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : Play
    {
        const string S = "Canvas/Shop Page/", Row = S + "Items/Row/";

        static string Scene => SceneManager.GetActiveScene().name;
        static string Tmp(string name) => Get<TextMeshProUGUI>(name).text;
        static GameObject[] All(string name) => Engine.SceneObjects.Where(g => g.name == name).ToArray();

        // Job 1: a menu opened on a page skips the intro; the intro, Maps, Shop, Back and Quit.
        [Fact]
        public void PagesIntroAndQuit()
        {
            MainMenu.startState = "Maps";
            Do("load Menu", "run 0.5");
            Assert.Equal("Maps", Get<Animator>("Canvas").CurrentState);
            Assert.False(Obj("Canvas/Intro").activeSelf);

            MainMenu.startState = string.Empty;
            Do("load Menu", "click Tap To Start");
            Assert.Equal("Go", Get<Animator>("Logo").CurrentState);
            Assert.True(Get<TimeScaleHelper>("Time Scale").enableTimeScale);
            var pages = new[] { "Maps", "Shop", "Back", "Back" }.Select(b => { Do("click " + b); return Get<Animator>("Canvas").CurrentState; });
            Assert.Equal(new[] { "Maps", "Shop", "Shop To Maps", "Main" }, pages.ToArray());
            Do("click Quit");
            Assert.True(Engine.QuitRequested);
        }

        // Job 2: rows of four, only unlocked maps tappable, the boss map's icon and scene, the loading panel, the page scroll.
        [Fact]
        public void MapGridLoadsUnlockedMapsAndScrolls()
        {
            Do("load Menu");
            var maps = All("Map(Clone)");
            Assert.Equal(new[] { true, false, false, false, false }, maps.Select(m => m.GetComponent<Button>().interactable));
            Assert.Equal(2, Obj("Map List").transform.childCount);
            Assert.Equal(3, All("Empty(Clone)").Length);
            Assert.True(maps[4].transform.Find("Boss Icon").gameObject.activeSelf);

            Do("click Next Page", "run 1");
            Assert.Equal(1, Get<Scrollbar>("Scrollbar").value, 2);
            Do("click Maps", "run 1");
            Assert.Equal(0, Get<Scrollbar>("Scrollbar").value, 2);

            Do("click Map(Clone)#5");
            Assert.Equal("Menu", Scene);
            maps[4].GetComponent<Button>().onClick.Invoke();
            Assert.True(Obj("Loading").activeSelf);
            Assert.Single(Obj("Loading/Tooltips").GetComponentsInChildren<Text>());
            Engine.Frame();
            Assert.Equal("map5 Boss", Scene);
        }

        // Job 3: the Endless button loads the endless map.
        [Fact]
        public void EndlessButtonLoadsTheEndlessMap()
        {
            Do("load Menu", "click Endless");
            Assert.Equal("Map Endless", Scene);
        }

        // Job 4: buying takes the price in coins or fearters, unlocks, saves, hides the button; too little money changes nothing.
        [Fact]
        public void BuyingTakesThePriceAndUnlocks()
        {
            Do("load Menu", "click Buy Shovel");
            Assert.Equal(4900, PlayerPrefs.GetInt("coins"));
            Assert.Equal("4900", Tmp(S + "Coins"));
            Assert.False(Obj("Buy Shovel").activeSelf);
            Assert.True(Obj(Row + "Shovel/Weapon Progress").activeSelf);
            Assert.StartsWith("True;", PlayerPrefs.GetString("Shovel"));

            Do("click Buy Dark Storm");
            Assert.True(Obj("Buy Dark Storm").activeSelf);
            Assert.False(GameAssets.DarkStorm.unlocked);
            ShopManager.fearters = 6;
            Do("click Buy Dark Storm");
            Assert.Equal(1, ShopManager.fearters);
            Assert.Equal("True", PlayerPrefs.GetString("Dark Storm"));
        }

        // Job 5: an owned weapon or spell equips (slot icon, glow, saved preset), an equipped spell comes off, a locked item refuses.
        [Fact]
        public void TappingOwnedItemsEquipsThem()
        {
            Do("load Menu", "click Fire Wave");
            Assert.Null(GameAssets.Preset.spell_1);

            Do("click Buy Shovel", "click Buy Fire Wave", "click Scythe", "click Shovel");
            Assert.Same(GameAssets.Shovel, GameAssets.Preset.weapon);
            Assert.Equal("Shovel;Fire Wave;null;", PlayerPrefs.GetString("Player Preset"));
            Assert.Same(GameAssets.Shovel.iconItem, Get<Image>(S + "Equipped/Weapon/Icon").sprite);
            Assert.Same(GameAssets.FireWave.iconItem, Get<Image>(S + "Equipped/Spell 1/Icon").sprite);
            Assert.True(Get<Image>(S + "Equipped/Spell 1/Glow").enabled);

            Do("click Fire Wave");
            Assert.Null(GameAssets.Preset.spell_1);
            Assert.False(Get<Image>(S + "Equipped/Spell 1/Glow").enabled);
            Assert.Equal("Shovel;null;null;", PlayerPrefs.GetString("Player Preset"));
        }

        // Job 6: + and - change the count and price; buying takes price x count and shows xN in the bottle slot.
        [Fact]
        public void BottlesAreCountedPricedAndBought()
        {
            Do("load Menu", "click Bottle +", "click Bottle +");
            Assert.Equal("3", Tmp(Row + "Bottle/Bottle Panel/Count"));
            Assert.Equal("150", Get<Text>(Row + "Bottle/Buy Bottle/Price").text);
            Do("click Bottle -", "click Buy Bottle");
            Assert.Equal(5100, PlayerPrefs.GetInt("coins"));
            Assert.Equal("x2", Get<Text>(S + "Equipped/Bottle Slot/Count").text);
            Assert.Equal("False;2", PlayerPrefs.GetString("Bottle"));
            // The shop page switched off and on again still buys.
            Do("set \"Canvas/Shop Page\" GameObject.active False", "set \"Canvas/Shop Page\" GameObject.active True", "click Buy Bottle");
            Assert.Equal("x3", Get<Text>(S + "Equipped/Bottle Slot/Count").text);
        }

        // Job 7: the weapon's progress bar shows Level:N and its fill, MAX LEVEL at the third evolution.
        [Fact]
        public void WeaponProgressBarShowsLevelAndFill()
        {
            const string Bar = Row + "Scythe/Weapon Progress/";
            PlayerPrefs.SetString("Scythe", "True;2;1;1");
            PlayerPrefs.Save();
            Do("load Menu");
            Assert.Equal("Level:2", Tmp(Bar + "Level"));
            Assert.Equal(0.5f, Get<Image>(Bar + "Fill").fillAmount);

            PlayerPrefs.SetString("Scythe", "True;9;0;3");
            PlayerPrefs.Save();
            Do("load Menu");
            Assert.Equal("MAX LEVEL", Tmp(Bar + "Level"));
            Assert.Equal(1, Get<Image>(Bar + "Fill").fillAmount);
        }

        // Job 8: level-ups grant points; + spends one, - refunds it; values shown, saved and carried by the level's player; Add buttons off at zero.
        [Fact]
        public void UpgradesSpendAndRefundLearningPoints()
        {
            const string U = S + "Upgrades/";
            string[] adds = { "Hit Points +", "Regeneration +", "Armor +", "Damage Factor +" };
            UpgradeSystem.AddExp(250);
            Assert.Equal(2, UpgradeSystem.level);
            Assert.Equal(1, PlayerPrefs.GetInt("learningPoints"));
            PlayerPrefs.SetInt("learningPoints", 2);
            PlayerPrefs.Save();

            Do("load Menu", "click Hit Points +");
            Assert.Equal("110", Tmp(U + "Hit Points/Amount"));
            Assert.Equal(110, PlayerPrefs.GetInt("hp"));
            Do("click Armor +");
            Assert.Equal("1", Tmp(U + "Armor/Amount"));
            Assert.All(adds, a => Assert.False(Get<Button>(a).interactable));

            Do("click Hit Points -");
            Assert.Equal(100, PlayerPrefs.GetInt("hp"));
            Assert.Equal(1, PlayerPrefs.GetInt("learningPoints"));
            Assert.All(adds, a => Assert.True(Get<Button>(a).interactable));
            Assert.False(Get<Button>("Hit Points -").interactable);
            Assert.True(Get<Button>("Armor -").interactable);
            Do("load map1");
            Assert.Equal(1, Get<Stats>("Player").armor);
        }

        // Job 9: the volume slider sets and saves the volume of every audio source.
        [Fact]
        public void VolumeSliderSetsEveryAudioSource()
        {
            Do("load Menu", "set Volume Slider.value 0.4");
            Assert.All(Obj("SoundManager").GetComponents<AudioSource>(), a => Assert.Equal(0.4f, a.volume));
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("volume"));
        }

        // Job 10: the blood colour panel: a button per colour set, time slowed; a choice colours the blood, restores time, closes.
        [Fact]
        public async System.Threading.Tasks.Task BloodColourPanelColoursTheBlood()
        {
            Do("load Menu");
            float scale = Time.timeScale;
            Do("click Blood Color");
            Assert.Equal(scale / 50, Time.timeScale, 5);
            Assert.Equal(3, All("Btn Color(Clone)").Length);

            Do("click Btn Color(Clone)#1");
            var set = GameAssets.BloodColors.colorSets[0].colors;
            Assert.All(EnemyAssets.BloodParticles, p =>
            {
                var c = p.main.startColor;
                Assert.NotEqual(c.colorMin, c.colorMax);
                Assert.Contains(c.colorMin, set);
                Assert.Contains(c.colorMax, set);
            });
            Assert.Empty(All("Panel Change Color Blood(Clone)"));
            Assert.Equal(scale, Time.timeScale);

            // A set of one colour gives the blood that colour twice (were the draw to hang, the wait would fail).
            var white = new ColorBloodHolder.ColorSet { name = "White", colors = new[] { Color.white } };
            GameAssets.BloodColors.colorSets.Add(white);
            Do("click Blood Color");
            await System.Threading.Tasks.Task.Run(() => Do("click Btn Color(Clone)#4")).WaitAsync(System.TimeSpan.FromSeconds(5));
            Assert.All(EnemyAssets.BloodParticles, p => Assert.Equal((Color.white, Color.white), (p.main.startColor.colorMin, p.main.startColor.colorMax)));
        }

        // Job 11: past three restarts an ad is asked for through the ads stand-in, which the Menu initialized.
        [Fact]
        public void AdsShowAfterThreeRestarts()
        {
            Do("load Menu");
            Assert.True(Logged("Appodeal: initialize"));
            Advertising.countSession = 2;
            Do("load map1", "key L", "run 2", "click UI/PanelGameOver/Restart");
            Assert.False(Logged("Appodeal: show"));
            Do("key L", "run 2", "click UI/PanelGameOver/Restart");
            Assert.True(Logged("Appodeal: show"));
            Assert.Equal(0, Advertising.countSession);
        }

        // Job 12: maps, experience, level, coins, fearters, items, equipment, bottles, stats and volume last across runs.
        [Fact]
        public void SavesLastAcrossRuns()
        {
            PlayerPrefs.SetInt("learningPoints", 1);
            Do("load Menu", "click Buy Shovel", "click Buy Fire Wave", "click Buy Bottle", "click Hit Points +", "set Volume Slider.value 0.4");
            SaveController.accessToMaps[1] = SaveController.completedMaps[0] = true;
            UpgradeSystem.AddExp(150);
            SaveController.SaveData();
            ShopManager.fearters = 7;

            Engine.Reset();
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            UpgradeSystem.exp = 0;
            Scenes.Register();
            Do("load Menu");
            Assert.Equal("4650", Tmp(S + "Coins"));
            Assert.Equal("7", Tmp(S + "Fearters"));
            Assert.Equal("You Level: 2", Tmp(S + "You Level"));
            Assert.Equal(50, UpgradeSystem.exp);
            Assert.True(Get<Button>("Map(Clone)#2").interactable);
            Assert.True(SaveController.completedMaps[0]);
            Assert.False(Obj("Buy Shovel").activeSelf || Obj("Buy Fire Wave").activeSelf);
            Assert.Same(GameAssets.FireWave, GameAssets.Preset.spell_1);
            Assert.Same(GameAssets.Shovel.iconItem, Get<Image>(S + "Equipped/Weapon/Icon").sprite);
            Assert.Equal("x1", Get<Text>(S + "Equipped/Bottle Slot/Count").text);
            Assert.Equal("110", Tmp(S + "Upgrades/Hit Points/Amount"));
            Assert.Equal(0.4f, Get<AudioSource>("SoundManager").volume);
            NoExceptions();
        }
    }
}
