// Scene "Menu" (build index 0), built in code as its scene file holds it: the intro, the main page, the
// map list, the shop with the equipped items and the upgrades, the volume slider and the loading panel.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// CreateAssets must run before Build: it fills the static fields with the map prefabs, the
    /// glow controller and the shop page, which Build only reads and copies.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// Set only by CreateAssets; shopPage already holds its generated slots when Build
        /// instantiates it.
        /// </summary>
        static GameObject shopPage;
        static Transform mapButton, mapRow, mapEmpty;
        /// <summary>
        /// Shared by the shop slots and the equipped slots; it starts in "Glow Off" and its GlowOn
        /// and GlowOff transitions switch between the two states.
        /// </summary>
        static RuntimeAnimatorController glow;

        public static void CreateAssets()
        {
            glow = new RuntimeAnimatorController("Glow", "Glow Off").Transition("GlowOn", "Glow On").Transition("GlowOff", "Glow Off");

            // The map list's prefabs: a map button (child 0 its number, child 1 the boss icon), a row, an empty cell.
            var map = Obj("Map");
            map.Image();
            map.AddComponent<Button>();
            Text("Number", map.transform);
            Obj("Boss Icon", map.transform, false).Image(Sprite("Boss Icon"));
            mapButton = map.transform;
            // The row prefab is a bare object, used both by the map list (rowBtns) and by the shop
            // grid (rowItems).
            mapRow = Obj("Row").transform;
            mapEmpty = Obj("Empty").transform;
            mapEmpty.gameObject.Image();

            // A shop slot: its own Image and Button (the tap that selects), the glow Animator, the buy button.
            var slot = Obj("Slot");
            slot.Image();
            slot.AddComponent<Button>();
            // The buy button gets no target or method here.
            var buy = Button("Buy", slot.transform, null, null);
            // Each key names a field of SlotItemReferenceHolder; titleName and button are read
            // back from every generated slot at the end of this method.
            slot.Add<SlotItemReferenceHolder>(("button", buy), ("price", Text("Price", buy.transform)),
                ("titleName", Tmp("Title", slot.transform)), ("property_1", Tmp("Property", slot.transform)),
                ("icon", Obj("Icon", slot.transform).Image()), ("iconCurrency", Obj("Currency Icon", slot.transform).Image()),
                ("animator", slot.Animator(glow)));
            var emptySlot = Obj("Empty Slot");
            emptySlot.Image();

            var bottlePanel = Obj("Bottle Panel");
            // The count text starts at "1", shown before AddBottle or SubBottle is pressed.
            var handler = bottlePanel.Add<BottleBuyHandler>(("txtCountBottle", Tmp("Count", bottlePanel.transform, "1")));
            Button("Bottle +", bottlePanel.transform, handler, "AddBottle");
            Button("Bottle -", bottlePanel.transform, handler, "SubBottle");

            var progress = Obj("Weapon Progress");
            progress.Add<ProgressBarWeapon>(("txtLevel", Tmp("Level", progress.transform)), ("fillBar", Obj("Fill", progress.transform).Image()));

            // The shop page is a prefab: ShopManager.slots is a dictionary the engine does not keep, so the
            // editor's GenerateItems fills the grid and slotsValues here, and the scene holds a copy.
            shopPage = Obj("Shop Page");
            var grid = Obj("Items", shopPage.transform);
            // iconsCurrency lists Coin then Fearter, the order of the Currency enum (Coins 0,
            // Fearters 1).
            var shop = shopPage.Add<ShopManager>(("equipment", GameAssets.Preset), ("defaultWeapon", GameAssets.Scythe),
                ("gridItems", grid.transform), ("rowItems", mapRow), ("slotItem", slot.transform), ("slotItemEmpty", emptySlot.transform),
                ("panelBuyBottle", bottlePanel.transform), ("weaponProgress", progress.transform), ("forUnknownIcon", Sprite("Unknown")),
                ("txtCoins", Tmp("Coins", shopPage.transform)), ("txtFearters", Tmp("Fearters", shopPage.transform)),
                ("txtYouLevel", Tmp("You Level", shopPage.transform)), ("colorSelect", new Color(1, 0.8f, 0.2f)),
                ("iconsCurrency", new[] { Sprite("Coin"), Sprite("Fearter") }),
                ("items", new List<Item> { GameAssets.Scythe, GameAssets.Shovel, GameAssets.FireWave, GameAssets.DarkStorm, GameAssets.Bottle }));
            shop.GenerateItems();
            // Named for the player: each slot after its item, its buy button "Buy <item>".
            foreach (var t in shopPage.GetComponentsInChildren<Transform>(true)) t.name = t.name.Replace("(Clone)", string.Empty);
            // Get returns the field as an object, so the cast must match its type or it throws.
            foreach (var s in (List<SlotItemReferenceHolder>)shop.Get("slotsValues"))
            {
                // For a slot titled "Shovel" the slot becomes "Shovel" and its button "Buy
                // Shovel".
                s.name = s.titleName.text;
                s.button.name = "Buy " + s.titleName.text;
            }
        }

        /// <summary>
        /// MainMenu is added early so the buttons can target it, but it gets its references only at
        /// the end, once the pages, loading panel and launcher exist.
        /// </summary>
        public static void Build()
        {
            Essentials();
            Obj("Advertising").AddComponent<Advertising>();
            // Starts at a time of 1 and is handed to the intro's AnimationsLauncher.
            var timeScale = Obj("Time Scale").Add<TimeScaleHelper>(("time", 1f));

            // The loading panel comes before MainMenu, so that its Start picks a tooltip before MainMenu.Start
            // hides it until a map is tapped.
            var loading = Obj("Loading");
            var tips = Obj("Tooltips", loading.transform).transform;
            Text("Tooltip 1", tips, "Kill enemies to fill the rage bar.");
            Text("Tooltip 2", tips, "A stunned enemy can be finished.");
            Text("Tooltip 3", tips, "Buy bottles in the shop to heal.");
            loading.Add<PanelLoading>(("holderTolltips", tips));

            // The Canvas carries MainMenu and the Animator whose states show its pages.
            var canvas = Obj("Canvas").transform;
            // Starts on "Main"; the Maps and Shop buttons pass ChangeState the same names as two
            // of these transitions.
            var animator = canvas.gameObject.Animator(new RuntimeAnimatorController("Menu", "Main")
                .Transition("Maps", "Maps").Transition("Shop", "Shop").Transition("Shop->Maps", "Shop To Maps").Transition("Menu", "Main"));
            var menu = canvas.gameObject.AddComponent<MainMenu>();

            var intro = Obj("Intro", canvas);
            var logo = Obj("Logo", intro.transform).Animator(new RuntimeAnimatorController("Logo", "Idle").Transition("Go", "Go"));
            // Tap To Start calls Launch; the launcher holds the logo's Animator, which waits in
            // Idle until its Go transition.
            var launcher = intro.Add<AnimationsLauncher>(("animators", new[] { logo }), ("timeScaleHelper", timeScale));
            Button("Tap To Start", intro.transform, launcher, "Launch");

            var main = Obj("Main Page", canvas).transform;
            Button("Maps", main, menu, "ChangeState", "Maps");
            Button("Endless", main, menu, "LoadEndless");
            Button("Blood Color", main, menu, "OpenPanelChangeColorBlood");
            Button("Quit", main, menu, "Quit");
            var volume = Obj("Volume", main);
            // Starts at 1; each change calls OnValueChanged on the SoundSlider added to the same
            // object.
            var slider = volume.Add<Slider>(("m_Value", 1f));
            slider.onValueChanged.AddPersistentListener(volume.AddComponent<SoundSlider>(), "OnValueChanged");

            var maps = Obj("Maps Page", canvas).transform;
            var scrollbar = Obj("Scrollbar", maps).AddComponent<Scrollbar>();
            var list = Obj("Map List", maps).Add<ManagerPanelMaps>(("btn", mapButton), ("rowBtns", mapRow), ("btnEmpty", mapEmpty), ("scrollbar", scrollbar));
            // Both buttons call OnButtonNext; only the float argument, 1 or 0, tells next from
            // previous.
            Button("Next Page", maps, list, "OnButtonNext", 1f);
            Button("Previous Page", maps, list, "OnButtonNext", 0f);
            Button("Shop", maps, menu, "ChangeState", "Shop");

            // Each build copies the shop page with its generated slots; the name is set back
            // because Instantiate appends "(Clone)".
            var shop = Object.Instantiate(shopPage, canvas);
            shop.name = shopPage.name;
            var equipped = Obj("Equipped", shop.transform);
            // Makes one equipped slot under Equipped; only the bottle slot passes count true and
            // gets a Count text, the others leave txtCount null.
            SlotUsedItem Used(string name, bool count = false)
            {
                var g = Obj(name, equipped.transform);
                return g.Add<SlotUsedItem>(("icon", Obj("Icon", g.transform).Image()), ("glow", Obj("Glow", g.transform).Image()),
                    ("animator", g.Animator(glow)), ("txtCount", count ? Text("Count", g.transform) : null));
            }
            // Gets the same GameAssets.Preset as ShopManager.equipment.
            equipped.Add<HolderEquippedItems>(("equipment", GameAssets.Preset), ("iconEmpty", Sprite("Empty")),
                ("slotWeapon", Used("Weapon")), ("slotSpell_1", Used("Spell 1")), ("slotSpell_2", Used("Spell 2")), ("slotBottle", Used("Bottle Slot", true)));

            var upgrades = Obj("Upgrades", shop.transform);
            upgrades.Add<UpgradeSystem>(("playerStats", GameAssets.PlayerBase.GetComponent<Stats>()));
            // One row per stat: its Add and Sub buttons call the UpgradableProperty on the row,
            // and step is the amount given for one upgrade, such as 10 hit points or 0.1 damage
            // factor.
            void Upgrade(string name, Property property, float step)
            {
                var row = Obj(name, upgrades.transform);
                var p = row.AddComponent<UpgradableProperty>();
                // Sub is created first so it can start disabled and then be passed as btnSub.
                var sub = Button(name + " -", row.transform, p, "Sub");
                sub.interactable = false;
                p.Set(("property", property), ("step", step), ("txtAmount", Tmp("Amount", row.transform)),
                    ("btnAdd", Button(name + " +", row.transform, p, "Add")), ("btnSub", sub));
            }
            Upgrade("Hit Points", Property.HitPoints, 10);
            Upgrade("Regeneration", Property.HealthRegen, 0.5f);
            Upgrade("Armor", Property.Armor, 1);
            Upgrade("Damage Factor", Property.DamageFactor, 0.1f);

            Button("Back", canvas, menu, "Back");

            // Runs last because the main page, loading panel, animator and launcher it passes are
            // only made above.
            menu.Set(("panelMain", main.gameObject), ("panelLoading", loading), ("animator", animator), ("animationsLauncher", launcher),
                ("panelChangeColorBlood", LevelScene.ColorPanel));
        }
    }
}
