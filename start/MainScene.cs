// The host's part (the Unity scene built in code): the main scene, its prefabs and its UI, with the values and references a scene holds.
using System;
using System.Reflection;
using StandIn;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Localization;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene in code: Build makes the managers, world, plane, camera rig, spawnable
/// prefabs and game controller and hands them to AppController, then BuildUi makes the HUD, menus
/// and popups and parents them under one UI root. Small helpers create named objects, Node for
/// plain transforms and Ui for RectTransform ones, and add components. Set writes serialized fields
/// by reflection, private ones included, so objects get the values an inspector would store, and
/// button clicks are added as persistent listeners. Creation order follows what each object's Awake
/// and Start need.
/// </summary>
public static class MainScene
{
    // A serialized field as the inspector sets it, private ones included; more name/value pairs may follow.
    public static void Set(object target, string field, object value, params object[] more)
    {
        FieldInfo f = null;
        // Walks from the runtime type up through its base classes one level at a time, because
        // DeclaredOnly hides inherited members; this finds a private field declared in a base
        // class, and the most derived declaration wins when a name repeats.
        for (var t = target.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // An unknown name throws at build time instead of leaving the field unset; a value of the
        // wrong type makes SetValue throw instead.
        if (f == null)
            throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
        // The extra arguments are read as name/value pairs, each set by a recursive call with no
        // extras of its own; Set(x, "a", 1, "b", 2) sets a, then b. An odd count reads past the
        // end of the array and throws.
        for (int i = 0; i < more.Length; i += 2)
            Set(target, (string)more[i], more[i + 1]);
    }

    static T Obj<T>(string name, Transform parent = null) where T : Component
    {
        // A plain object with T added; with no parent it sits at the scene root.
        return Node(name, parent).gameObject.AddComponent<T>();
    }

    static Transform Node(string name, Transform parent)
    {
        var t = new GameObject(name).transform;
        // worldPositionStays false keeps the new object's local values, so it starts at its
        // parent's origin.
        t.SetParent(parent, false);
        return t;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Made with a RectTransform from the start, as UI layout needs one.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        // Components added to an object created inactive get no Awake until it is first activated,
        // which is how the hidden menus and popups are built.
        g.SetActive(active);
        return g;
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Ui(name, parent, active).AddComponent<T>();
    }

    static GameObject Prefab(string name)
    {
        // Host.Prefab supplies the object; the RectTransform makes it usable as a UI prefab and
        // lets BuildUi cast its transform to RectTransform.
        var g = Host.Prefab(name);
        g.AddComponent<RectTransform>();
        return g;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        var t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    static TextWrapper Tw(string name, Transform parent, string text = "")
    {
        var t = Txt(name, parent, text);
        var w = t.gameObject.AddComponent<TextWrapper>();
        w.uiTexts = new[] { t };
        Set(w, "autoFind", false);
        return w;
    }

    static UIIncrementableCounter Counter(string name, Transform parent)
    {
        // The counter's text starts at "0"; with no TextWrapper on it,
        // UIIncrementableCounter.Write finds this Text through GetComponentInChildren, which
        // includes the object itself.
        return Txt(name, parent, "0").gameObject.AddComponent<UIIncrementableCounter>();
    }

    static Button Btn(GameObject g, UnityAction click = null)
    {
        var b = g.AddComponent<Button>();
        // A persistent listener is stored with the button the way an inspector-wired one is; with
        // no click given, the button gets no listener here.
        if (click != null)
            UnityEventTools.AddPersistentListener(b.onClick, click);
        return b;
    }

    static Button Btn(string name, Transform parent, UnityAction click = null)
    {
        return Btn(Ui(name, parent), click);
    }

    static T Menu<T>(string name, Transform parent, bool active, string title = null) where T : UIMenu
    {
        var m = Ui<T>(name, parent, active);
        // The title is a child Text named Title, made only when a title is given.
        if (title != null)
            Txt("Title", m.transform, title);
        return m;
    }

    /// <summary>
    /// An inactive menu with its title, an Icon image in its planetIcon field and one button; ok
    /// receives the menu so the button can call that menu's own method, and okName defaults to
    /// Close. T must declare or inherit planetIcon, or Set throws.
    /// </summary>
    static T Popup<T>(string name, Transform parent, string title, Func<T, UnityAction> ok, string okName = "Close") where T : UIMenu
    {
        var m = Menu<T>(name, parent, false, title);
        Set(m, "planetIcon", Ui<Image>("Icon", m.transform));
        Btn(okName, m.transform, ok(m));
        return m;
    }

    static UIPlanetButton PlanetButton(GameObject g)
    {
        var p = g.AddComponent<UIPlanetButton>();
        var t = g.transform;
        // The Button sits on g itself, so the whole object is clickable; it gets no click listener
        // here.
        Set(p, "button", Btn(g), "currentPlanetIcon", Ui<Image>("From", t), "targetPlanetIcon", Ui<Image>("To", t),
            "anim", g.AddComponent<Animator>(), "notif", Txt("New", t, "new!").gameObject, "current", Txt("Current", t, "here").gameObject);
        return p;
    }

    // A skin slot prefab: pooled ones (the skins screen) are named Prefab_0, Prefab_1... as the pool makes them.
    static T Slot<T>(string name, bool pooled, Func<T, UnityAction> select) where T : MonoBehaviour
    {
        var g = Prefab(name);
        var t = g.transform;
        var s = g.AddComponent<T>();
        // select gets the slot component itself, so with s => s.Select each button calls its own
        // slot.
        Btn(g, select(s));
        // Only pooled slots get PooledObject; the two used by the level-up popup stay plain.
        if (pooled)
            g.AddComponent<PooledObject>();
        // Both slot types are given the same five fields by name, so UIFoldingSlot and
        // UITextureSlot must both declare them.
        Set(s, "image", Ui<Image>("Image", t), "lockPlanet", Ui<Image>("Lock", t), "lockLevelCounter", Counter("LockLevel", t),
            "animator", g.AddComponent<Animator>(), "notif", Txt("New", t, "new!").gameObject);
        return s;
    }

    static T Rewards<T>(string name, Transform parent, bool active, string title, RectTransform coin) where T : UIRewardsPopup
    {
        var p = Menu<T>(name, parent, active, title);
        var t = p.transform;
        // Collect and Double call the popup's own methods; each button holds its own coin counter
        // besides the popup's main one.
        var collect = Btn("Collect", t, p.CollectAndQuit);
        var twice = Btn("Double", t, p.DoubleAndQuit);
        Set(p, "currency", Counter("Coins", t), "collectCurrency", Counter("Coins", collect.transform), "collectDoubleCurrency", Counter("Coins", twice.transform),
            "reasonTxt", Tw("Reason", t), "coinPrefab", coin, "hideDuration", 0.5f, "maxCoinDelta", 100f, "coinCountRatio", 2, "coinCountMax", 10, "doubleButton", twice.gameObject);
        return p;
    }

    static UIUpgradeButton Upgrade(string name, Transform parent, SavedDataTUType type)
    {
        var g = Ui(name, parent);
        var u = g.AddComponent<UIUpgradeButton>();
        // type is public and set directly; the other fields go through Set.
        u.type = type;
        Set(u, "button", Btn(g), "cost", Counter("Cost", g.transform), "level", Counter("Level", g.transform), "animator", g.AddComponent<Animator>());
        return u;
    }

    public static void Build(CoreGameDef def)
    {
        // Managers first: the others' Awake and Start use them.
        var pools = Obj<PoolsManager>("PoolsManager");
        // Pooled objects are kept under a Pool node beneath the PoolsManager.
        Set(pools, "poolsContainer", Node("Pool", pools.transform));
        var saved = Obj<SavedDataController>("SavedData");
        Set(saved, "dataPath", "save.json");
        Obj<AppSettings>("AppSettings");
        Set(Obj<LocalizationManager>("Localization"), "texts", Assets.Texts());
        var ads = Obj<PPPAdsController>("Ads");
        Set(Obj<RatingManager>("Rating"), "conf", Assets.Rating());
        var pause = Obj<PauseController>("PauseController");
        Set(pause, "resumingCountdown", 3);
        var idle = Obj<IdleController>("Idle");
        // The idle controller gets the same SavedDataController that AppController gets below, so
        // both work on one save.
        Set(idle, "savedData", saved);

        // The planet (its ground), the plane, the camera and the thrower.
        var world = Obj<World>("World");
        // The World object is made at the origin, so its collider is a sphere of the ground's
        // radius centred there.
        world.gameObject.AddComponent<SphereCollider>().radius = Assets.GroundHeight;
        var spawn = Node("SpawnPoint", null);
        spawn.position = Assets.Around(0, Assets.SpawnHeight);
        var plane = Obj<Plane>("Plane");
        var pt = plane.transform;
        // The plane starts where Assets.Around placed the spawn point.
        pt.position = spawn.position;
        plane.body = plane.gameObject.AddComponent<Rigidbody>();
        plane.body.mass = Assets.PlaneMass;
        plane.body.drag = Assets.PlaneDrag;
        // The body starts kinematic and without Unity gravity, so physics does not move it until
        // these flags change.
        plane.body.isKinematic = true;
        plane.body.useGravity = false;
        plane.gameObject.AddComponent<SphereCollider>().radius = Assets.PlaneRadius;
        // The best-score effect is a child of the plane, hidden at first and turned to face the
        // camera further down.
        var fx = Node("BestScoreFx", pt).gameObject;
        fx.SetActive(false);
        Set(plane, "world", world, "visualParent", Node("Visual", pt), "bestScoreFx", fx);
        var scorer = plane.gameObject.AddComponent<DistanceScorer>();
        Set(scorer, "world", world);

        var follower = Obj<CamFollower>("CamFollower");
        // The camera is a child of the follower, so moving the follower carries it.
        follower.cam = Obj<Camera>("Main Camera", follower.transform);
        var over = Node("GameOverPos", follower.transform);
        // 15 up and 15 back, tilted 45 degrees down: its forward (0, -0.71, 0.71) from (0, 15,
        // -15) passes through the follower's origin.
        over.localPosition = new Vector3(0, 15, -15);
        over.localRotation = Quaternion.Euler(45, 0, 0);
        // One ease-in-out curve from (0,0) to (1,1) is shared by the unlock and game-over
        // animations.
        var ease = AnimationCurve.EaseInOut(0, 0, 1, 1);
        Set(follower, "worldCenter", world.transform, "plane", plane, "maxRotAngle", 180f, "lookDownAltitude", 30f, "minDownRatio", 0.1f,
            "maxDownRatio", 0.6f, "startDist", -8f, "groundDist", -10f, "maxAirDist", -25f, "maxDistChangeSpeed", 10f, "delta", new Vector3(0, 2, 0),
            "skyboxCam", new Material { name = "Skybox" }, "groundSkyboxAirThick", 1f, "skySkyboxAirThick", 0.3f, "unlockTargetAnimDuration", 1f,
            "unlockMaxFov", 80f, "unlockCurve", ease, "gameoverAnimDuration", 1f, "gameOverPos", over, "gameoverCurve", ease,
            "groundFarClip", 200f, "airFarClip", 500f, "fogLen", 100f, "smallObjLayerName", "Default", "smallObjCullDist", 50f);
        // The game camera's fog (CamFollower sets its distances); the UI camera draws the canvas without it.
        RenderSettings.fog = true;
        Obj<Camera>("UI Camera").gameObject.AddComponent<DisableFog>();
        // The plane's shadow turns with it around the planet; its best-score effect faces the camera.
        var shadow = Obj<FollowRotation>("PlaneShadow");
        Set(shadow, "following", shadow.transform, "followed", plane, "world", world, "delta", new Vector3(0, 0, 90));
        Set(fx.AddComponent<Common.FacingCamera>(), "cam", follower.cam);

        var dude = Obj<Dude>("Dude", spawn);
        // The dude sits under the spawn point, 1 below and 1 behind it, and its Animator goes to
        // the core controller.
        dude.transform.localPosition = new Vector3(0, -1, -1);
        Set(dude, "renderer", dude.gameObject.AddComponent<MeshRenderer>(), "refMat", new Material { name = "Dude" });
        var dudeAnimator = dude.gameObject.AddComponent<Animator>();

        // The prefabs the game spawns.
        var zone = Host.Prefab("TargetZone");
        zone.AddComponent<PooledObject>();
        Assets.Zone(zone, Assets.TargetZoneSize);
        zone.AddComponent<MeshRenderer>();
        // Alpha 0.5 makes the zone half transparent.
        zone.AddComponent<ColorBlock>().Color = new Color(1, 0.8f, 0, 0.5f);
        var windGo = Host.Prefab("WindZone");
        windGo.AddComponent<PooledObject>();
        var wind = windGo.AddComponent<LocalWind>();
        wind.force = Assets.WindForce;
        Set(wind, "size", Assets.WindSize, "collider", Assets.Zone(windGo, Vector3.one),
            "colliderSizeRatio", Vector3.one, "partSpeed", 5f, "maxTimeIn", 3f);
        var balloon = Host.Prefab("Balloon").AddComponent<TargetPos>();
        balloon.gameObject.AddComponent<PooledObject>();
        Assets.CamSpot(balloon.transform);

        // A pooled UI prefab whose Score counter sits under Panel/Info; AppController gets it
        // through its UIBestScorePanel.
        var best = Prefab("BestScore");
        best.AddComponent<PooledObject>();
        var panel = Ui("Panel", best.transform).transform;
        Ui("Bg", panel);
        var info = Ui("Info", panel).transform;
        Txt("Title", info, "New best!");
        Set(best.AddComponent<UIBestScorePanel>(), "score", Counter("Score", info));
        Ui("Fx", info);

        // The throw.
        var core = Obj<CoreGameController>("CoreGame");
        // Direction, arrow and force are nested under the spawn point, so turning the direction
        // turns the arrow and force with it.
        var dir = Node("LaunchDirection", spawn);
        var arrow = Node("LaunchArrow", dir);
        var force = Node("LaunchForce", arrow);
        core.pauseController = pause;
        core.def = def;
        core.cam = follower;
        core.instanceCont = Node("Instances", null);
        core.spawnPoint = spawn;
        core.launchDirection = dir;
        core.launchArrow = arrow;
        core.launchForce = force;
        core.world = world;
        core.plane = plane;
        core.dudeAnimator = dudeAnimator;
        core.distanceScorer = scorer;
        // The zone prefab's TargetCollider is added only here and handed to the core as the prefab
        // reference.
        core.targetZonePrefab = zone.AddComponent<TargetCollider>();
        core.windZonePrefab = wind;
        Set(core, "minLaunchForceScreenRadius", 0.1f, "maxLaunchForceScreenRadius", 0.4f, "launchZPlane", 1f, "balloonPrefab", balloon,
            "balloonMinAltitude", Assets.BalloonMinAltitude, "balloonMaxAltitude", Assets.BalloonMaxAltitude);

        var app = Obj<AppController>("AppController");
        app.coreGame = core;
        app.savedDataController = saved;
        app.idleController = idle;
        app.adController = ads;
        // The first planet is the default, so def.planets must hold at least one or this throws.
        app.defaultPlanet = def.planets[0];
        Set(app, "dude", dude, "bestScorePrefab", best.GetComponent<UIBestScorePanel>());
        Set(Obj<InputController>("Input"), "coreGame", core);
        var analytics = Obj<AnalyticsController>("Analytics");
        // The EventSystem is what lets the Buttons and UIUtils.IsInputBlocked see the pointer;
        // BuildUi runs last so the UI can reference everything made above.
        Obj<EventSystem>("EventSystem");
        BuildUi(app, analytics);
    }

    static void BuildUi(AppController app, AnalyticsController analytics)
    {
        // The UI is built first and put under its root (UIRootController, UIMenusController) at the end: the menus
        // start first, as UIRootController.Start's mainMenu.Show refreshes the planet buttons that UIMainMenu.Start makes.
        Transform root = null;
        // HUD: always on screen.
        var hud = Ui<UIHUD>("HUD", root);
        var h = hud.transform;
        var coins = Counter("Coins", h);
        coins.transform.localPosition = new Vector3(-400, 900, 0);
        var current = Ui("CurrentDist", h);
        var bestDist = Ui("BestDist", h);
        Set(hud, "app", app, "currencyCounter", coins, "planetAndLevel", Counter("Level", h), "targetDist", Counter("TargetDist", h),
            "objectivesMax", Counter("TargetsMax", h), "objectivesCount", Counter("Targets", h), "ballooonsCount", Counter("Balloons", h),
            "distanceToTargetGauge", Ui<Image>("DistGauge", h), "currentDistCont", current.transform, "currentDist", Counter("Dist", current.transform),
            "bestDistCont", bestDist.transform, "bestDist", Counter("Best", bestDist.transform), "planetIcon", Ui<Image>("PlanetIcon", h));
        var fps = Tw("Fps", h);
        // The FPS counter writes through the wrapper made just above.
        fps.gameObject.AddComponent<FpsCounter>().targetText = fps;

        var coin = Prefab("Coin");
        coin.AddComponent<Image>();
        coin.AddComponent<PooledObject>();
        var line = AnimationCurve.Linear(0, 0, 1, 1);
        // Each coin flies to the coins counter in 0.4 s on linear curves and is destroyed at the
        // end.
        Set(coin.AddComponent<UIMoveToTarget>(), "rectTransform", coin.transform, "target", coins.transform, "destroyOnEnd", true, "animDuration", 0.4f, "xCurve", line, "yCurve", line);
        // The cast holds because Prefab added a RectTransform.
        var coinRect = (RectTransform)coin.transform;

        // The menus: only the main menu starts shown (UIMenusController.Awake hides nothing: its defaultMenu.Show throws, as UIMainMenu.Show needs Start).
        var main = Menu<UIMainMenu>("MainMenu", root, true);
        var m = main.transform;
        var idleRewards = Rewards<UIRewardsPopup>("IdleRewards", root, false, "Welcome back!", coinRect);
        var levelUp = Rewards<UILevelUpPopup>("LevelUp", root, false, "Level up!", coinRect);
        var l = levelUp.transform;
        // The level-up lists use unpooled slots whose buttons call the slot's own Select.
        Set(levelUp, "levelBeforeTxt", Tw("LevelBefore", l), "levelAfterTxt", Tw("LevelAfter", l), "newPlane", Txt("NewPlane", l, "New plane!").gameObject,
            "unlockedPlaneList", Ui("Planes", l).transform, "newtexture", Txt("NewTexture", l, "New texture!").gameObject, "unlockedTextureList", Ui("Textures", l).transform,
            "foldSlotPrefab", Slot<UIFoldingSlot>("UnlockedFold", false, s => s.Select), "textureSlotPrefab", Slot<UITextureSlot>("UnlockedTexture", false, s => s.Select));

        var quit = Menu<UIConfirmQuit>("ConfirmQuit", root, false, "Quit the game?");
        // Yes passes the string "exit" to app.Android as a persistent string argument; No only
        // hides the popup.
        UnityEventTools.AddStringPersistentListener(Btn("Yes", quit.transform).onClick, app.Android, "exit");
        Btn("No", quit.transform, quit.Hide);

        var settings = Menu<UISettings>("Settings", root, false, "Settings");
        var st = settings.transform;
        var toggle = Ui<Toggle>("Vibration", st);
        // On by default, matching the default vibrationsEnabled of true in AppSettings.Data.
        toggle.isOn = true;
        // Registered as a dynamic bool listener, so the toggle's new value is passed to
        // ToggleVibration.
        UnityEventTools.AddPersistentListener<bool>(toggle.onValueChanged, settings.ToggleVibration);
        Txt("Info", Ui("Privacy Grid", st).transform, "Your privacy matters to us");
        var grid = Ui("ButtonsGrid", st).transform;
        Btn("Privacy", grid, settings.OpenPrivacyPolicy);
        Btn("Close", grid, settings.Hide);
        // The rating button lives in Settings but calls the main menu's AskRating.
        Btn("RateUs", grid, main.AskRating);
        Set(settings, "privacyUrl", "https://example.com/privacy", "vibrationToggle", toggle, "restorePurchaseButton", Btn("Restore", st).gameObject,
            "version", Tw("Version", st));

        var skins = Menu<UISkins>("Skins", root, false, "Skins");
        var sk = skins.transform;
        // Foldings and textures get separate slot prefabs and separate containers.
        Set(skins, "slotPrefab", Slot<UIFoldingSlot>("FoldSlot", true, s => s.Select), "foldingSlotsCont", Ui("Foldings", sk).transform,
            "texturePrefab", Slot<UITextureSlot>("TextureSlot", true, s => s.Select), "texturesSlotsCont", Ui("Textures", sk).transform);
        Btn("Close", sk, skins.Hide);

        var rate = Menu<UIRate>("RatePopup", root, false, "Enjoying the game?");
        Btn("Rate", rate.transform, rate.Rate);
        Btn("No", rate.transform, rate.No);

        // The three planet popups close through their own Hide; only the unlocked one adds a Go
        // button.
        var locked = Popup<UILockedPlanet>("LockedPlanet", root, "Locked planet", p => p.Hide);
        Set(locked, "targetsCounter", Counter("Needed", locked.transform));
        var unlocked = Popup<UIUnlockedPlanet>("UnlockedPlanet", root, "New planet unlocked!", p => p.Hide);
        Btn("Go", unlocked.transform, unlocked.Go);
        var newPlanet = Popup<UINewPlanet>("NewPlanet", root, "Welcome to a new planet!", p => p.Hide, "OK");

        // One upgrade button per upgradable SavedDataTUType, all under a shared Upgrades node.
        var ups = Ui("Upgrades", m).transform;
        // Set throws on the first name UIMainMenu lacks, so every name here must match a field it
        // or a base class declares; the Restore button is created inactive.
        Set(main, "score", Tw("BestScore", m), "lastLevel", Tw("Level", m), "version", Tw("Version", m),
            "powerUpgrade", Upgrade("PowerUpgrade", ups, SavedDataTUType.POWER_LEVEL), "liftUpgrade", Upgrade("LiftUpgrade", ups, SavedDataTUType.LIFT_LEVEL),
            "blowUpgrade", Upgrade("BlowUpgrade", ups, SavedDataTUType.BLOW_LEVEL), "idleUpgrade", Upgrade("IdleUpgrade", ups, SavedDataTUType.IDLE_LEVEL),
            "rewardsPopup", idleRewards, "levelUpPopup", levelUp, "quitPopup", quit, "settings", settings, "skins", skins, "uiRate", rate,
            "idleRewardReasonTxt", "idle_rewards", "levelUpMessage", "Level up! ({0})",
            "aimTuto", Txt("AimTuto", m, "Drag to aim").gameObject, "launchTuto", Txt("LaunchTuto", m, "Tap to throw!").gameObject, "upgradeTuto", Txt("UpgradeTuto", m, "Upgrade your plane!").gameObject,
            "powerGauge", Ui("PowerGauge", m).transform, "noAdButton", Btn("NoAds", m).gameObject, "restorePurchaseButton", Btn(Ui("Restore", m, false)).gameObject,
            "switchPlanetButton", PlanetButton(Ui("Travel", m)), "planetButtonPrefab", PlanetButton(Prefab("PlanetButton")), "planetButtonsCont", Ui("Planets", m).transform,
            "lockedPlanetPopup", locked, "unlockedPlanetPopup", unlocked, "newPlanetPopup", newPlanet);
        Btn("Play", m, main.StartGame);
        Btn("Settings", m, main.ShowSettings);
        // The new-skin badge is a child of the Skins button and is set once that button exists.
        Set(main, "newSkinNotif", Txt("New", Btn("Skins", m, main.ShowSkins).transform, "new!").gameObject);

        var inGame = Menu<UICoreGame>("InGame", root, false, "Hold to boost, drag to steer");
        Ui<UITouchable>("TouchArea", inGame.transform);

        var over = Menu<UIGameOver>("GameOver", root, false, "Game over");
        var o = over.transform;
        // The game-over rewards popup is a child of GameOver and starts active, so it shows
        // together with GameOver.
        Set(over, "scoreCounter", Counter("Score", o), "timeCounter", Counter("Time", o), "best", Txt("Best", o, "New best!").gameObject,
            "progressionGauge", Ui<Image>("Progression", o), "rewardReasonTxt", "game_rewards",
            "rewardsPopup", Rewards<UIRewardsPopup>("Rewards", o, true, "Rewards", coinRect));

        var pauseMenu = Menu<UIPause>("Pause", root, false);
        pauseMenu.gameObject.AddComponent<UINonDrawingGraphic>();
        var panel = Ui("PausePanel", pauseMenu.transform);
        Txt("Title", panel.transform, "Paused");
        Btn("Resume", panel.transform, pauseMenu.Resume);
        Btn("Quit", panel.transform, pauseMenu.Quit);
        // The resuming counter sits outside PausePanel, so hiding the panel leaves it in place.
        Set(pauseMenu, "pausePanel", panel, "resumingCounter", Counter("Resuming", pauseMenu.transform));

        var loading = Ui<UILoadingScreen>("Loading", root);
        var screen = Ui("LoadingScreen", loading.transform);
        Txt("Splash", screen.transform, "Paper Plane").gameObject.AddComponent<DisableOnStart>();
        Txt("Text", screen.transform, "Loading...");
        Set(loading, "app", app, "screenCont", screen, "gauge", Ui("Gauge", screen.transform).transform, "animator", screen.AddComponent<Animator>(),
            "targetPlanet", Ui<Image>("Planet", screen.transform));

        Set(analytics, "app", app, "gameOver", over, "mainMenu", main);
        var ui = new GameObject("UI", typeof(RectTransform));
        // Only the objects in this list move under the UI root; anything else made with root null
        // stays at the scene root.
        foreach (Component c in new Component[] { hud, main, idleRewards, levelUp, quit, settings, skins, rate, locked, unlocked, newPlanet, inGame, over, pauseMenu, loading })
            c.transform.SetParent(ui.transform, false);
        // The root controller is added after every menu exists, so all the references it gets are
        // already filled in.
        var rootCtrl = ui.AddComponent<UIRootController>();
        Set(rootCtrl, "appController", app);
        rootCtrl.mainMenu = main;
        rootCtrl.coreGame = inGame;
        rootCtrl.gameOver = over;
        rootCtrl.pause = pauseMenu;
        // UIMenusController is added last, with the main menu as its default.
        ui.AddComponent<UIMenusController>().defaultMenu = main;
    }
}
