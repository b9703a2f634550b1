// The host's part: builds the "MainMenu" scene as the engine would read it from the scene file, with
// the loading overlay kept across scenes, the managers, the menu canvas and its panels, and the
// tutorial prefab the menu spawns. Each button is named after the handler its click calls.
using System.Linq;
using Headless;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class MainMenuScene
    {
        public static void Build()
        {
            Camera();
            if (LoadingScene.instance == null) Loading();
            var managers = Managers();
            var canvas = Example.Build.Ui("Canvas", null, true, typeof(Canvas)).transform;
            var menu = Example.Build.Ui("Menu", canvas, true, typeof(MainMenuManager), typeof(AudioSource)).transform;
            var main = menu.GetComponent<MainMenuManager>();
            Example.Build.Set(main, "audio", menu.GetComponent<AudioSource>());
            Header(menu, main);
            var env = Example.Build.Ui("_enviroment", menu);
            Example.Build.Animated(Example.Build.Ui("compass_Animator", env.transform), "Clicked");
            Example.Build.Button(menu, main, "ClickPlayAdventure");
            foreach (string panel in new[] { "UISkill", "UIInventory", "UIShop", "UICraft" })
                Example.Build.Button(menu, main, "Click" + panel, true);
            foreach (string icon in new[] { "ClickIconStamina", "ClickIconCoin", "ClickIconGem", "CommingSoon" })
                Example.Build.Button(menu, main, icon);
            foreach (string panel in new[] { "ButtonReward", "ButtonSpin", "ButtonLogin7Day", "ButtonConfirmExit" })
                Example.Build.Button(menu, main, panel, true);
            var dots = Example.Build.Ui("listRedDotButton", menu).transform;
            Example.Build.Ui("Inventory", dots, false);
            Example.Build.Ui("Skill", dots, false);

            Panel(menu, main, "uiSkill", "ClickUISkill");
            Inventory(Panel(menu, main, "uiInventory", "ClickUIInventory"), main);
            Shop(Panel(menu, main, "uiShop", "ClickUIShop"));
            Craft(Panel(menu, main, "uiCraft", "ClickUICraft"));
            var exit = Panel(menu, main, "uiConfirmExit", "ButtonConfirmExit");
            Example.Build.Button(exit, main, "ExitGame");
            Reward(Panel(menu, main, "uiReward", "ButtonReward"));
            Panel(menu, main, "uiSpin", "ButtonSpin");
            Login(Panel(menu, main, "uiLogin7Day", "ButtonLogin7Day"), main);
            var noti = Example.Build.Ui("popupNoti", menu, false).transform;
            Example.Build.Label("Title", noti);
            Example.Build.Label("Content", noti);
            Example.Build.Button(noti, main, "CloseNoti");
            Example.Build.Button(Example.Build.Ui("noInternetPopup", menu, false).transform, main, "CloseNoInternet");
            Setting(canvas);
            SelectMap(canvas);

            Tutorial();
            Example.Build.ItemPrefabs();
            foreach (var root in Engine.Roots) Example.Build.WireAll(root);
        }

        public static GameObject Camera()
        {
            var cam = Example.Build.Obj("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            return cam;
        }

        static void Loading()
        {
            var root = Example.Build.Ui("LoadingScene", null, true, typeof(Canvas), typeof(LoadingScene));
            var loading = root.GetComponent<LoadingScene>();
            var overlay = Example.Build.Ui("loadingScene", root.transform, false).transform;
            Example.Build.Ui("progressBar", overlay, true, typeof(Image));
            Example.Build.Label("tip", overlay);
            var noti = Example.Build.Ui("Noti", root.transform, false).transform;
            Example.Build.Label("titleNoti", noti);
            Example.Build.Label("contentNoti", noti);
            Example.Build.Button(noti, loading, "CloseNoti");
            var soon = Example.Build.Ui("commingSoon", root.transform, false);
            Example.Build.Animated(soon, "PopUp");
            Example.Build.Label("txtComingSoon", soon.transform);
        }

        /// <summary>The managers each scene holds: ads and billing, video rewards and items.</summary>
        public static Transform Managers()
        {
            var managers = Example.Build.Obj("Managers", null, typeof(IAPControl), typeof(RewardedManager), typeof(ItemsManager), typeof(MapDetail));
            JsonUtility.FromJsonOverwrite(Example.Build.Data("MapDetail.json").ToString(), managers.GetComponent<MapDetail>());
            return managers.transform;
        }

        static void Header(Transform menu, MainMenuManager main)
        {
            var info = Example.Build.Ui("Info", Example.Build.Ui("Header", menu).transform).transform;
            foreach (string label in new[] { "txtName", "txtLevel", "txtCoin", "txtGem", "txtStamina" })
                Example.Build.Label(label, info);
        }

        static Transform Panel(Transform menu, MainMenuManager main, string name, string close)
        {
            var panel = Example.Build.Ui(name, menu, false).transform;
            Example.Build.Button(panel, main, close, false);
            return panel;
        }

        static void Inventory(Transform panel, MainMenuManager main)
        {
            var inventory = panel.gameObject.AddComponent<UIInventoryManager>();
            Example.Build.Ui("content", panel);
            Example.Build.Label("txtSlot", panel);
            Example.Build.Label("txtInfor", panel);
            foreach (string button in new[] { "ButtonEquip", "ButtonUnEquip", "ButtonCraft", "ButtonBuyAllSlot" })
                Example.Build.Button(panel, inventory, button);
            var cell = Example.Build.Ui("itemPrefab", null, true, typeof(Image), typeof(Button), typeof(UIItemInventory));
            Example.Build.Label("Text", cell.transform);
            Example.Build.Set(inventory, "itemPrefab", Engine.Prefab(cell));
        }

        static void Shop(Transform panel)
        {
            var shop = panel.gameObject.AddComponent<UIShopManager>();
            Example.Build.Buttons(panel, shop, "ButtonType", 5);
            var tabs = Example.Build.Ui("listTab", panel).transform;
            var chests = Example.Build.Ui("Chest", tabs, false).transform;
            Example.Build.Buttons(chests, shop, "ButtonBuyChest", 6);
            var chest = Example.Build.Ui("ChestFree", chests, true, typeof(UIOpenCoinChestFree));
            var free = chest.GetComponent<UIOpenCoinChestFree>();
            Example.Build.Button(Example.Build.Ui("buttonEnableFree", chest.transform).transform, free, "ButtonOpenChestFree");
            Example.Build.Button(Example.Build.Ui("buttonEnableWatch", chest.transform).transform, free, "ButtonWatchVideoFree");
            Example.Build.Label("txtTimeFree", chest.transform);
            Example.Build.Label("txtTimeWatch", chest.transform);
            Example.Build.Buttons(Example.Build.Ui("ComboSale", tabs, false, typeof(UIShopComboSale)).transform, shop, "ButtonBuyIAP", 9, 6);
            Example.Build.Buttons(Example.Build.Ui("Stamina", tabs, false).transform, shop, "ButtonBuyStamina", 3);
            Example.Build.Buttons(Example.Build.Ui("Gem", tabs, false).transform, shop, "ButtonBuyIAP", 5);
            Example.Build.Buttons(Example.Build.Ui("Coin", tabs, false).transform, shop, "ButtonBuyCoin", 3);
            Example.Build.Labels(panel, "listTextWatchVideo", 15);
        }

        static void Craft(Transform panel)
        {
            var craft = panel.gameObject.AddComponent<UICraftManager>();
            foreach (string label in new[] { "txtItem", "txtMaterial", "txtResult" }) Example.Build.Label(label, panel);
            Example.Build.Button(panel, craft, "ButtonCraft");
            Example.Build.Button(panel, craft, "ButtonBuyAllSlot");
        }

        static void Reward(Transform panel)
        {
            var reward = panel.gameObject.AddComponent<UIRewardManager>();
            var buttons = Example.Build.Ui("buttonEnable", panel).transform;
            for (int i = 0; i < 4; i++) Example.Build.Button(buttons, reward, "ButtonWatchVideoFree", i);
            Example.Build.Labels(panel, "txtTime", 4);
            Example.Build.Labels(panel, "txtValue", 4);
        }

        static void Login(Transform panel, MainMenuManager main)
        {
            var login = panel.gameObject.AddComponent<UILogin7Day>();
            var cells = new Transform[14];
            for (int list = 0; list < 2; list++)
            {
                var node = Example.Build.Ui("uiList" + (list + 1), panel, list == 0).transform;
                for (int i = 0; i < 7; i++)
                {
                    var cell = cells[list * 7 + i] = Example.Build.Ui("Day" + (list * 7 + i + 1), node).transform;
                    Example.Build.Ui("Ready", cell, false);
                    Example.Build.Label("Title", cell);
                    var reward = Example.Build.Ui("Reward", cell).transform;
                    Example.Build.Ui("Icon", reward);
                    Example.Build.Label("Value", reward);
                    Example.Build.Ui("Claimed", reward, false);
                }
            }
            Example.Build.Set(login, "listUIReward", cells);
            Example.Build.Button(panel, login, "ButtonClaim");
            Example.Build.Ui("btnDisableClaim", panel, false);
            Example.Build.Label("txtLogin", panel);
        }

        static void Setting(Transform canvas)
        {
            var root = Example.Build.Ui("Setting", canvas, true, typeof(UISettingManager), typeof(AudioSource));
            var manager = root.GetComponent<UISettingManager>();
            Example.Build.Set(manager, "sourceMusic", root.GetComponent<AudioSource>());
            Example.Build.Button(root.transform, manager, "ButtonSetting", true);
            Example.Build.Button(root.transform, manager, "ButtonRate", true);
            var setting = Example.Build.Ui("setting", root.transform, false).transform;
            var sliders = Example.Build.Ui("Sliders", setting).transform;
            foreach (string name in new[] { "music", "sound" })
            {
                var slider = Example.Build.Ui(name, sliders, true, typeof(Slider)).GetComponent<Slider>();
                slider.onValueChanged.AddPersistentCall(manager, name == "music" ? "SetLoudnessMusic" : "SetLoudnessSound", null);
            }
            Example.Build.Button(setting, manager, "ButtonSetting", false);
            Example.Build.Button(setting, manager, "ButtonPolicy");
            Example.Build.Button(setting, manager, "CloseAds");
            var rate = Example.Build.Ui("rateGame", root.transform, false).transform;
            var stars = Example.Build.Ui("star", rate).transform;
            for (int i = 0; i < 5; i++) Example.Build.Ui("Star" + i, stars, true, typeof(Image));
            Example.Build.Buttons(rate, manager, "ButtonStar", 5);
            Example.Build.Button(rate, manager, "ButtonRate", false);
        }

        public static void SelectMap(Transform canvas)
        {
            var root = Example.Build.Ui("SelectMapPanel", canvas, true, typeof(SelectMapPanel), typeof(AudioSource));
            var panel = root.GetComponent<SelectMapPanel>();
            Example.Build.Set(panel, "m_AudioSource", root.GetComponent<AudioSource>());
            var select = Example.Build.Ui("selectMap", root.transform, false).transform;
            int maps = Example.Build.Data("MapDetail.json")["maps"].Count();
            Example.Build.Labels(select, "listTextMap", maps);
            Example.Build.Buttons(select, panel, "ButtonSelectMap", maps);
            Example.Build.Button(select, panel, "EnableSelectMap", false);
            var info = Example.Build.Ui("inforMap", root.transform, false).transform;
            Example.Build.Label("txtMapName", info);
            Example.Build.Labels(info, "listTextMission", 3);
            Example.Build.Button(info, panel, "ButtonFight");
            Example.Build.Button(info, panel, "EnableInforMap", false);
        }

        /// <summary>The prefab "UI/Tutorial": a canvas whose steps each wait for one press.</summary>
        static void Tutorial()
        {
            if (Resources.Load<GameObject>("UI/Tutorial") != null) return;
            var canvas = Example.Build.Ui("Tutorial", null, true, typeof(Canvas));
            var manager = Example.Build.Ui("TutorialManager", canvas.transform, true, typeof(TutorialManager)).GetComponent<TutorialManager>();
            string[] steps = { "ButtonClickAdventure", "ButtonClickSelectMap1", "ButtonClickFight", "ClickStepButton", "ClickStepButton",
                "ClickStepButton", "ClickStepButton", "ClickStepButton", "ButtonMainMenu", "ButtonInventory", "ClickStepButton",
                "ButtonClaimLogin7", "ButtonBackLogin7" };
            for (int i = 0; i < steps.Length; i++)
            {
                var step = Example.Build.Ui("Step" + i, canvas.transform, i == 0, typeof(ClickButtonTurorial)).GetComponent<ClickButtonTurorial>();
                step.order = i;
                var hand = Example.Build.Ui("Hand", step.transform).transform;
                Example.Build.Animated(Example.Build.Ui("Arrow", hand), "Clicked");
                Example.Build.Animated(Example.Build.Ui("Target", hand), "Clicked");
                Example.Build.Button(step.transform, step, steps[i]);
                manager.tutorials.Add(step);
            }
            Example.Build.Button(canvas.transform, manager, "ButtonSkipTutorial");
            Engine.Prefab(canvas, "UI/Tutorial");
        }
    }
}
