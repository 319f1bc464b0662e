/*
 * Builds the whole scene in one pass. It creates a hidden Prefabs holder, a canvas with every
 * panel, the manager objects, the head-up display, the storage, the scrolling product-line list
 * with its conveyor and wheels, the tutorial finger and the random-event spawner. Panels are built
 * first because the managers and line buttons built later take references to them. Buttons call
 * their targets through persistent listeners naming a method, and each gets a "text" label child
 * that later wiring fetches by path with Find. Everything is assembled through the small helpers
 * Obj, Label, Button, Panel and Hint at the bottom.
 */
using System;
using Coffee.UIExtensions;
using KLFrame;
using Lean.Localization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene file would hold: the objects, their components and the
/// inspector references between them, with the prefabs under an inactive holder.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A shared highlight colour, used for money pop-ups, unlockable wheels, the selected language
    /// button and lit rating stars.
    /// </summary>
    static readonly Color Gold = new Color(1f, 0.82f, 0.36f, 1f);
    /// <summary>
    /// Set at the start of each Build; every prefab builder parents its object here, so those
    /// builders must run only after the holder is created.
    /// </summary>
    static Transform prefabs;

    public static void Build()
    {
        // The holder is created and deactivated first, so every prefab placed beneath it stays out
        // of the active hierarchy.
        prefabs = Obj("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);

        Transform canvas = Obj("Canvas", null).transform;
        GameObject camera = Obj("Camera", null);
        Camera cam = camera.AddComponent<Camera>();
        // The adaptation component is handed the camera on its own object, so it has a camera to
        // adjust.
        camera.AddComponent<ResolutionAdaptation>().cam = cam;

        // Panels sit on the canvas, inactive until shown.
        LevelUpPanel levelUp = BuildLevelUpPanel(canvas);
        OfflinePanel offline = BuildOfflinePanel(canvas);
        RandomEventPanel randomEventPanel = BuildRandomEventPanel(canvas);
        ProductLineUpgrade lineUpgrade = BuildLineUpgradePanel(canvas);
        NewHamsterShowing newHamster = BuildNewHamsterShowing(canvas);
        // The unlock panel is built after the new-hamster panel because it keeps a reference to
        // it.
        UnlockProductLinePanel unlockPanel = BuildUnlockLinePanel(canvas, newHamster);
        StorageUpgrade storageUpgrade = BuildStorageUpgradePanel(canvas);
        BuildRandomBuffPanel(canvas);
        // The localization object is created before the settings panel, which passes it on to the
        // language selection panel.
        LeanLocalization localization = Obj("Localization", null).AddComponent<LeanLocalization>();
        SettingPanel settings = BuildSettingPanel(canvas, localization);
        EvaluatePanel evaluate = BuildEvaluatePanel(canvas);

        // The controller and ADS receive the same panel instances built above, so game logic and
        // ad callbacks act on one level-up panel and one offline panel.
        GameController controller = Obj("GameController", null).AddComponent<GameController>();
        controller.levelUpPanel = levelUp;
        controller.offlinePanel = offline;
        ADS ads = Obj("ADS", null).AddComponent<ADS>();
        ads.levelUpPanel = levelUp;
        ads.offlinePanel = offline;
        ads.randomEventPanel = randomEventPanel;
        // These objects each get one component and no wired references.
        Obj("SDKSupervisorDemo", null).AddComponent<SDKSupervisorDemo>();
        Obj("OperationalEvent", null).AddComponent<OperationalEvent>();
        Obj("UmengManager", null).AddComponent<UmengManager>();
        Obj("Example", null).AddComponent<Example>();

        // Head-up display: money, settings and rating.
        Transform hud = Obj("hud", canvas, 0, 880).transform;
        // The money label starts empty; TextMoney sits on the same object as the Text.
        Label(hud, "money", "").gameObject.AddComponent<TextMoney>();
        // Both buttons call Show on their panel; the coordinates are local to the hud, which
        // itself sits at (0, 880) on the canvas.
        Button(hud, "settings", settings, "Show", null, 420, 0);
        Button(hud, "rate", evaluate, "Show", null, 300, 0);

        // The storage at the top, where the conveyor ends, and its delivery area.
        Transform storageObj = Obj("storage", canvas, 200, 700).transform;
        Storage storage = storageObj.gameObject.AddComponent<Storage>();
        storage.txt_level = Label(storageObj, "level", "");
        storageUpgrade.storage = storage;
        // AddComponent returns the gesture component, and its gameObject is used to put an Image
        // on the same delivery object.
        Obj("delivery", storageObj, -200, 0).AddComponent<GestureDelivery>().gameObject.AddComponent<Image>();
        // The upgrade button gets no persistent listener, and its label stays empty because no
        // method name is given.
        Button upgradeButton = Button(storageObj, "upgrade", null, null, null, 200, -80);
        StorageUpgradeUIEvent storageEvent = upgradeButton.gameObject.AddComponent<StorageUpgradeUIEvent>();
        storageEvent.st_upgrade = storageUpgrade;
        storageEvent.btn_grade = upgradeButton;
        // These paths depend on the names the helpers give: Panel puts "window" under the panel
        // root, and Button adds a "text" child. So "window/levelup/text" resolves the label of the
        // levelup button made in BuildStorageUpgradePanel, and renaming any of these objects makes
        // Find fail here.
        storageEvent.btn_levelup = Find<Button>(storageUpgrade.transform, "window/levelup");
        storageEvent.txt = Find<Text>(upgradeButton.transform, "text");
        storageEvent.txt_fixed = Label(upgradeButton.transform, "fixed", "UPGRADE");
        storageEvent.txt_panelContent = Find<Text>(storageUpgrade.transform, "window/levelup/text");
        // The hint is a hidden child marked with its guide type.
        storageEvent.c_upgrade = Hint(upgradeButton.transform, ConditionGuideType.StorageUp);

        // The scrolling list of product lines, with the conveyor running up beside them.
        GameObject scroll = Obj("scroll", canvas);
        ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
        // The content object is shared by the ScrollRect and the manager, and every line and the
        // conveyor are parented to it.
        RectTransform content = Obj("content", scroll.transform).GetComponent<RectTransform>();
        scrollRect.content = content;
        PowerStationManager manager = scroll.AddComponent<PowerStationManager>();
        manager.content = content;
        manager.scr = scrollRect;
        manager.PerProductLineHight = 620;
        manager.unlockLinePanel = unlockPanel;
        int lines = GameController.GetProductLineMax();
        // The list height is the line height times the line count: with 3 lines, top is -1860, and
        // the conveyor sits at (-500, -1860) inside content.
        float top = -manager.PerProductLineHight * lines;

        GameObject conveyor = Obj("conveyor", content, -500, top);
        conveyor.AddComponent<Image>();
        conveyor.AddComponent<Conveyor>().scroll = scrollRect;
        conveyor.AddComponent<GestureConveyor>();
        ConveyorUpAnimation belt = conveyor.AddComponent<ConveyorUpAnimation>();
        belt.rect = Obj("belt", conveyor.transform).GetComponent<RectTransform>();
        GameObject uv = Obj("uv", conveyor.transform);
        // The uv image gets a new Material of its own, and UVScroll sits on the same object.
        uv.AddComponent<Image>().material = new Material();
        uv.AddComponent<UVScroll>();

        // Each prefab is built once, and every line below references the same instances.
        GameObject hamster = BuildHamsterPrefab();
        GameObject claw = Obj("Claw", prefabs);
        claw.AddComponent<Image>();
        claw.AddComponent<Claw>();
        GameObject battery = BuildBatteryPrefab();
        GameObject moneyText = Obj("MoneyText", prefabs);
        MoneyTextAnimation moneyAnimation = moneyText.AddComponent<MoneyTextAnimation>();
        moneyAnimation.text = moneyText.AddComponent<Text>();
        moneyAnimation.normalColor = Gold;
        GameObject adUnlock = BuildADUnlockPrefab();

        // One pair of icon textures is shared by all wheels of all lines.
        Texture lockIcon = new Texture { name = "lock" };
        Texture canUnlockIcon = new Texture { name = "can_unlock" };
        for (int i = 0; i < lines; i++)
        {
            GameObject lineObj = Obj("line_" + i, content, 0, top - 200 - manager.PerProductLineHight * i);
            ProductLine line = lineObj.AddComponent<ProductLine>();
            line.thisProductLineIndex = i;
            line.batteryPawnPosition = new Vector2(-420, 0);
            line.text_money = moneyText;
            line.batteryPrefab = battery;
            line.hamsterGeneratorPrefab = hamster;
            line.ADUnlock = adUnlock;
            line.entryPos = Obj("entry", lineObj.transform, 480, 0).GetComponent<RectTransform>();
            line.txt_intro = Label(lineObj.transform, "intro", "", -200, 220);
            GameObject dps = Obj("dps", lineObj.transform, 200, 220);
            // The dps group starts inactive.
            dps.SetActive(false);
            line.txt_dps = Label(dps.transform, "text", "");
            line.workFrame = lineObj.AddComponent<RawImage>();
            // The work frame is a RawImage on the line object itself and starts disabled.
            line.workFrame.enabled = false;
            line.trigger = Obj("export", lineObj.transform, -420, 0).AddComponent<ExportTrigger>();
            line.clawGroup = Obj("claws", lineObj.transform).AddComponent<ClawGroup>();
            line.clawGroup.clawPrefab = claw;
            // Ten wheels sit 70 apart, from x -330 for wheel 0 to x 300 for wheel 9; the id is the
            // wheel's index in its line.
            for (int k = 0; k < 10; k++)
            {
                GameObject wheel = Obj("wheel_" + k, lineObj.transform, -330 + 70 * k, 0);
                ProductItem item = wheel.AddComponent<ProductItem>();
                item.id = k;
                Image wheelImage = wheel.AddComponent<Image>();
                wheelImage.sprite = new Sprite { name = "wheel_" + i };
                wheelImage.enabled = false;
                wheel.AddComponent<RawImage>();
                wheel.AddComponent<UIEffect>();
                wheel.AddComponent<WheelAnimation>();
                // The cost label is parented to the lock icon, 60 below it.
                item.@lock = Obj("lock", wheel.transform).AddComponent<RawImage>();
                item.lockIcon = lockIcon;
                item.canUnlockIcon = canUnlockIcon;
                GameObject ready = Obj("ready", wheel.transform);
                item.readyToUnlock = ready.AddComponent<Image>();
                item.readyToUnlock.enabled = false;
                ready.AddComponent<UnlockWheelButton>();
                item.cost = Label(item.@lock.transform, "cost", "", 0, -60);
                item.normalColor = Color.white;
                item.readToUnlockColor = Gold;
                // Only the second wheel of the first line gets the wheel-unlock hint.
                if (i == 0 && k == 1)
                {
                    item.c_unlockWheel = Hint(wheel.transform, ConditionGuideType.UnlockWheel);
                }
            }
            // Like the storage upgrade button, this button gets no persistent listener; the
            // ProductLineUIEvent on it receives its line, both panels, the button and its label.
            Button lineButton = Button(lineObj.transform, "button", null, null, null, 380, 220);
            ProductLineUIEvent lineEvent = lineButton.gameObject.AddComponent<ProductLineUIEvent>();
            lineEvent.line = line;
            lineEvent.upgrade = lineUpgrade;
            lineEvent.unlockPanel = unlockPanel;
            lineEvent.selfButton = lineButton;
            lineEvent.selfText = Find<Text>(lineButton.transform, "text");
            if (i < 2)
            {
                lineEvent.c_productup = Hint(lineButton.transform, i == 0 ? ConditionGuideType.ProductLineUp : ConditionGuideType.UnlockProductLine);
            }
        }

        // The tutorial's finger, over the first wheel, with its tip.
        GameObject guideObj = Obj("guide", canvas, -330, top - 200);
        Guide guide = guideObj.AddComponent<Guide>();
        GameObject finger = Obj("finger", guideObj.transform);
        guide.finger = finger;
        FingerAnimation fingerAnimation = finger.AddComponent<FingerAnimation>();
        fingerAnimation.img = finger.AddComponent<Image>();
        GameObject tip = Obj("tip", finger.transform, 0, 120);
        tip.AddComponent<GuideTip>().txt = tip.AddComponent<Text>();
        // The finger starts inactive.
        finger.SetActive(false);

        RandomEvent randomEvent = Obj("RandomEvent", null).AddComponent<RandomEvent>();
        randomEvent.canvas = canvas;
        randomEvent.panel = randomEventPanel;
        // The parachute prefab is built here under the hidden holder and handed to RandomEvent
        // with the canvas and the random-event panel.
        randomEvent.Parachute = BuildParachutePrefab();

        // The rotate job and its single fan are parented to the storage object, and the fan is the
        // only entry added to list_wheel.
        WheelRotateJob rotateJob = Obj("WheelRotateJob", storageObj).AddComponent<WheelRotateJob>();
        rotateJob.list_wheel.Add(Obj("fan", storageObj).transform);
    }

    /// <summary>
    /// Builds the hamster prefab with four animator controllers, named hamster_0 to hamster_3, and
    /// an emoji child placed 80 above.
    /// </summary>
    static GameObject BuildHamsterPrefab()
    {
        GameObject hamster = Obj("Hamster", prefabs);
        HamsterGenerator generator = hamster.AddComponent<HamsterGenerator>();
        generator.sp = hamster.AddComponent<SkeletonGraphic>();
        generator.offset_y = new Vector2(0, 40);
        generator.ani_ctrl = new RuntimeAnimatorController[4];
        for (int i = 0; i < generator.ani_ctrl.Length; i++)
        {
            generator.ani_ctrl[i] = new RuntimeAnimatorController { name = "hamster_" + i };
        }
        GameObject emoji = Obj("emoji", hamster.transform, 0, 80);
        emoji.AddComponent<Image>();
        generator.emoji = emoji.AddComponent<HamsterEmoji>();
        return hamster;
    }

    /// <summary>
    /// Builds the battery prefab with a progress child whose fill Image goes into the progress
    /// component, so the fill follows the value that Battery sets.
    /// </summary>
    static GameObject BuildBatteryPrefab()
    {
        GameObject battery = Obj("Battery", prefabs);
        battery.AddComponent<Image>();
        Battery component = battery.AddComponent<Battery>();
        GameObject progress = Obj("progress", battery.transform);
        component.progress = progress.AddComponent<BatteryProgressNew>();
        component.progress.progress = Obj("fill", progress.transform).AddComponent<Image>();
        return battery;
    }

    /// <summary>
    /// Builds the ad-unlock prefab, whose button calls UnlockLine on its own ADUnlock component
    /// with no argument.
    /// </summary>
    static GameObject BuildADUnlockPrefab()
    {
        GameObject o = Obj("ADUnlock", prefabs);
        ADUnlock unlock = o.AddComponent<ADUnlock>();
        unlock.btn = o.AddComponent<Button>();
        // Ad buttons start off; ADS turns them on while an ad is ready.
        unlock.btn.interactable = false;
        o.AddComponent<Image>();
        unlock.btn.onClick.AddPersistentListener(unlock, "UnlockLine");
        unlock.img_video = Obj("video", o.transform).AddComponent<Image>();
        unlock.txt_state = Label(o.transform, "state", "");
        return o;
    }

    /// <summary>
    /// Builds the parachute prefab, whose animation moves it by (0, -1300) with a length of 12 and
    /// then calls Out; a second Animation on the "aircraft" child goes into ani_rotate.
    /// </summary>
    static GameObject BuildParachutePrefab()
    {
        GameObject o = Obj("Parachute", prefabs);
        o.AddComponent<Image>();
        Parachute parachute = o.AddComponent<Parachute>();
        parachute.ani = o.AddComponent<Animation>();
        parachute.ani.move = new Vector2(0, -1300);
        parachute.ani.length = 12;
        parachute.ani.onEnd = "Out";
        parachute.ani_rotate = Obj("aircraft", o.transform).AddComponent<Animation>();
        return o;
    }

    /// <summary>
    /// Both buttons first call LevelUp, with 1 or 2, then close the panel, in the order the
    /// listeners are added. The x1 button itself is not kept; only its label is.
    /// </summary>
    static LevelUpPanel BuildLevelUpPanel(Transform canvas)
    {
        LevelUpPanel panel = Panel<LevelUpPanel>(canvas, "LevelUpPanel", out Transform window, out PanelClose closer);
        Button x1 = Button(window, "x1", panel, "LevelUp", 1);
        x1.onClick.AddPersistentListener(closer, "Close");
        panel.txt_money_x1 = Find<Text>(x1.transform, "text");
        panel.btn_x2 = Button(window, "x2", panel, "LevelUp", 2);
        panel.btn_x2.onClick.AddPersistentListener(closer, "Close");
        panel.txt_money_x2 = Find<Text>(panel.btn_x2.transform, "text");
        panel.img_x2 = Obj("video", panel.btn_x2.transform).AddComponent<Image>();
        // The doubled option starts non-interactable, like the other ad buttons.
        panel.btn_x2.interactable = false;
        return panel;
    }

    static OfflinePanel BuildOfflinePanel(Transform canvas)
    {
        // Here the collect buttons get no Close listener; instead the panel itself receives the
        // closer.
        OfflinePanel panel = Panel<OfflinePanel>(canvas, "OfflinePanel", out Transform window, out PanelClose closer);
        panel.closer = closer;
        panel.txt_money = Label(window, "money", "");
        panel.tip_money_x1 = Find<Text>(Button(window, "x1", panel, "Collect", 1).transform, "text");
        panel.btn_double = Button(window, "x2", panel, "Collect", 2);
        panel.tip_money_x2 = Find<Text>(panel.btn_double.transform, "text");
        panel.txt_double = Label(panel.btn_double.transform, "label", "x2");
        panel.img_double = Obj("video", panel.btn_double.transform).AddComponent<Image>();
        panel.btn_double.interactable = false;
        return panel;
    }

    static RandomEventPanel BuildRandomEventPanel(Transform canvas)
    {
        RandomEventPanel panel = Panel<RandomEventPanel>(canvas, "RandomEventPanel", out Transform window, out PanelClose closer);
        panel.btn_x1 = Button(window, "x1", panel, "GetProfit", 1);
        panel.btn_x1.onClick.AddPersistentListener(closer, "Close");
        panel.txt_x1 = Find<Text>(panel.btn_x1.transform, "text");
        panel.btn_x2 = Button(window, "x2", panel, "GetProfit", 2);
        panel.btn_x2.onClick.AddPersistentListener(closer, "Close");
        panel.txt_x2 = Find<Text>(panel.btn_x2.transform, "text");
        panel.img_video = Obj("video", panel.btn_x2.transform).AddComponent<Image>();
        panel.btn_x2.interactable = false;
        return panel;
    }

    /// <summary>
    /// Builds pairs of now and next labels for profit, capacity, speed and entry speed. The levelup
    /// button calls Levelup with no argument, and its "text" child becomes the cost label next to a
    /// fixed "UPGRADE" label.
    /// </summary>
    static ProductLineUpgrade BuildLineUpgradePanel(Transform canvas)
    {
        ProductLineUpgrade panel = Panel<ProductLineUpgrade>(canvas, "LineUpgradePanel", out Transform window, out PanelClose closer);
        panel.closer = closer;
        panel.txt_intro = Label(window, "intro", "");
        panel.txt_level = Label(window, "level", "");
        panel.left_profit = Label(window, "profit_now", "");
        panel.right_profit = Label(window, "profit_next", "");
        panel.left_capacity = Label(window, "capacity_now", "");
        panel.right_capacity = Label(window, "capacity_next", "");
        panel.left_speed = Label(window, "speed_now", "");
        panel.right_speed = Label(window, "speed_next", "");
        panel.left_entrySpeed = Label(window, "entry_now", "");
        panel.right_entrySpeed = Label(window, "entry_next", "");
        panel.btn_levelup = Button(window, "levelup", panel, "Levelup", null);
        panel.cost = Find<Text>(panel.btn_levelup.transform, "text");
        panel.txt_fixed = Label(panel.btn_levelup.transform, "label", "UPGRADE");
        return panel;
    }

    static NewHamsterShowing BuildNewHamsterShowing(Transform canvas)
    {
        NewHamsterShowing panel = Panel<NewHamsterShowing>(canvas, "NewHamsterPanel", out Transform window, out PanelClose closer);
        panel.wheel = Obj("wheel", window).AddComponent<Image>();
        panel.txt = Label(window, "stage", "");
        GameObject hamster = Obj("hamster", window);
        panel.hamster = hamster.AddComponent<SkeletonGraphic>();
        panel.animator = hamster.AddComponent<Animator>();
        return panel;
    }

    static UnlockProductLinePanel BuildUnlockLinePanel(Transform canvas, NewHamsterShowing newHamster)
    {
        UnlockProductLinePanel panel = Panel<UnlockProductLinePanel>(canvas, "UnlockLinePanel", out Transform window, out PanelClose closer);
        panel.closer = closer;
        panel.newHamsterShowing = newHamster;
        panel.wheel = Obj("wheel", window).AddComponent<Image>();
        panel.btn = Button(window, "unlock", panel, "UnlockProduct", null);
        panel.txt_cost = Find<Text>(panel.btn.transform, "text");
        return panel;
    }

    static StorageUpgrade BuildStorageUpgradePanel(Transform canvas)
    {
        StorageUpgrade panel = Panel<StorageUpgrade>(canvas, "StorageUpgradePanel", out Transform window, out PanelClose closer);
        panel.txt_level = Label(window, "level", "");
        panel.profit_left = Label(window, "profit_now", "");
        panel.profit_right = Label(window, "profit_next", "");
        panel.conveyorSpeed_left = Label(window, "conveyor_now", "");
        panel.conveyorSpeed_right = Label(window, "conveyor_next", "");
        panel.spawnSpeed_left = Label(window, "spawn_now", "");
        panel.spawnSpeed_right = Label(window, "spawn_next", "");
        panel.batteryCapacity_left = Label(window, "capacity_now", "");
        panel.batteryCapacity_right = Label(window, "capacity_next", "");
        panel.txt_cost = Label(window, "cost", "");
        // The levelup button is not stored on the panel; StorageUpgradeUIEvent reaches it by the
        // path "window/levelup".
        Button(window, "levelup", panel, "Levelup", null);
        return panel;
    }

    /// <summary>
    /// The buff panel is not returned, and nothing else in Build keeps a reference to it.
    /// </summary>
    static void BuildRandomBuffPanel(Transform canvas)
    {
        RandomBuffPanel panel = Panel<RandomBuffPanel>(canvas, "RandomBuffPanel", out Transform window, out PanelClose closer);
        panel.txt = Label(window, "text", "");
        GameObject icon = Obj("icon", window);
        panel.img = icon.AddComponent<Image>();
        icon.AddComponent<RandomBuffAnimation>();
    }

    static SettingPanel BuildSettingPanel(Transform canvas, LeanLocalization localization)
    {
        SettingPanel panel = Panel<SettingPanel>(canvas, "SettingPanel", out Transform window, out PanelClose closer);
        panel.closer = closer;
        // The language panel is a separate panel on the canvas, not a child of the settings
        // window; the settings panel only keeps a reference to it.
        LanguageSelectionPanel languages = Panel<LanguageSelectionPanel>(canvas, "LanguagePanel", out Transform languageWindow, out PanelClose languageCloser);
        languages.local = localization;
        panel.languagePanel = languages;
        Transform group = Obj("languages", languageWindow).transform;
        string[] names = { "English", "Chinese", "Japanese" };
        for (int i = 0; i < names.Length; i++)
        {
            // The buttons sit 100 apart going down (y 0, -100, -200) and pass their own name to
            // SetLanguage; the first one, English, starts selected.
            Button button = Button(group, names[i], languages, "SetLanguage", names[i], 0, -100 * i);
            SelectionButton selection = button.gameObject.AddComponent<SelectionButton>();
            selection.btn = button.GetComponent<Image>();
            selection.txt = Find<Text>(button.transform, "text");
            selection.OnSelectedBtnColor = Gold;
            selection.UnSelectBtnColor = Color.white;
            selection.OnSelectedTxtColor = Color.black;
            selection.UnSelectTxtColor = Color.white;
            selection.selected = i == 0;
        }
        Button(window, "language", languages, "Show", null);
        Button(window, "rate", panel, "Evaluate", null);
        Button(window, "privacy", panel, "Privacy", null);

        // The privacy panel is built under the hidden Prefabs holder rather than the canvas, with
        // its own window at scale zero and its own close button, and is handed over as an object.
        GameObject privacy = Obj("PrivacyPanel", prefabs);
        NormalPanel privacyPanel = privacy.AddComponent<NormalPanel>();
        Transform privacyWindow = Obj("window", privacy.transform).transform;
        privacyPanel.rect = privacyWindow.GetComponent<RectTransform>();
        privacyWindow.localScale = Vector3.zero;
        Label(privacyWindow, "text", "Privacy policy");
        PanelClose privacyCloser = Obj("close", privacyWindow).AddComponent<PanelClose>();
        Button(privacyCloser.transform, "button", privacyCloser, "Close", null);
        panel.privacy = privacy;
        return panel;
    }

    static EvaluatePanel BuildEvaluatePanel(Transform canvas)
    {
        EvaluatePanel panel = Panel<EvaluatePanel>(canvas, "EvaluatePanel", out Transform window, out PanelClose closer);
        panel.onColor = Gold;
        panel.offColor = Color.white;
        panel.stars = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            // The stars sit 100 apart from x -200 to 200 and carry 1-based indexes, so star_3 has
            // index 3 and panels.stars[2] holds its Image.
            GameObject star = Obj("star_" + (i + 1), window, -200 + 100 * i, 0);
            panel.stars[i] = star.AddComponent<Image>();
            EvaluateStar evaluateStar = star.AddComponent<EvaluateStar>();
            evaluateStar.index = i + 1;
            evaluateStar.evaluate = panel;
        }
        GameObject finger = Obj("finger", window, 200, -60);
        FingerAnimation hint = finger.AddComponent<FingerAnimation>();
        hint.img = finger.AddComponent<Image>();
        // The finger hint is flagged as the rating hint and set to disable itself on click.
        hint.isEvaluate = true;
        hint.clickDisable = true;
        return panel;
    }

    /// <summary>
    /// A panel as the game lays them out: the panel object (inactive) holds a window that pops in,
    /// and the window holds the close button (PanelClose closes transform.parent.parent).
    /// </summary>
    static T Panel<T>(Transform canvas, string name, out Transform window, out PanelClose closer) where T : NormalPanel
    {
        // The panel root is deactivated at once, so the components added below stay out of the
        // active hierarchy until the panel is shown.
        GameObject root = Obj(name, canvas);
        root.SetActive(false);
        T panel = root.AddComponent<T>();
        window = Obj("window", root.transform).transform;
        panel.rect = window.GetComponent<RectTransform>();
        // The window starts at scale zero. Its "window" and "close" names are what path lookups
        // such as "window/levelup" depend on.
        window.localScale = Vector3.zero;
        closer = Obj("close", window).AddComponent<PanelClose>();
        Button(closer.transform, "button", closer, "Close", null);
        return panel;
    }

    /// <summary>
    /// Places an inactive hint 60 above its parent and tags it with the guide type.
    /// </summary>
    static ConditionGuide Hint(Transform parent, ConditionGuideType type)
    {
        GameObject hint = Obj("hint", parent, 0, 60);
        hint.AddComponent<Image>();
        ConditionGuide guide = hint.AddComponent<ConditionGuide>();
        guide.type = type;
        hint.SetActive(false);
        return guide;
    }

    /// <summary>
    /// A null target adds no listener. The label child "text" gets the method name upper-cased
    /// ("Show" becomes "SHOW"), or stays empty when no method is given.
    /// </summary>
    static Button Button(Transform parent, string name, UnityEngine.Object target, string method, object argument, float x = 0, float y = 0)
    {
        GameObject o = Obj(name, parent, x, y);
        o.AddComponent<Image>();
        Button button = o.AddComponent<Button>();
        if (target != null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
        }
        Label(o.transform, "text", method == null ? "" : method.ToUpper());
        return button;
    }

    static Text Label(Transform parent, string name, string text, float x = 0, float y = 0)
    {
        Text label = Obj(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// There is no null check, so a missing path or component fails at the call.
    /// </summary>
    static T Find<T>(Transform parent, string path) where T : Component
    {
        return parent.Find(path).GetComponent<T>();
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
        {
            // Parenting with worldPositionStays false keeps the new object's local values, and the
            // position set next is relative to the parent.
            o.transform.SetParent(parent, false);
        }
        // Every object is assumed to have a RectTransform as soon as it is created, since the
        // position is set through it without a check.
        o.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return o;
    }
}
