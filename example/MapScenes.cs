using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The four maps (level_1 to level_4): arena, camera, cars, pickups and the race, touch, countdown,
/// flash and results menus. Only level_4 has slipperyZone ticked.
/// </summary>
public static partial class Scenes
{
    const int CarLayer = 8;
    const int SparLayer = 9;

    static void BuildMap(int map)
    {
        // The arena: a floor whose top is at y = 0 and four walls around 20 x 20. The walls are
        // thick and reach below the floor and high above it, so that a hard-rammed car is pushed
        // back out of the inner face and a thrown crystal cannot fly over.
        MapBox("Floor", new Vector3(0, -0.5f, 0), new Vector3(50, 1, 50));
        MapBox("WallNorth", new Vector3(0, 0, 15), new Vector3(40, 20, 10));
        MapBox("WallSouth", new Vector3(0, 0, -15), new Vector3(40, 20, 10));
        MapBox("WallEast", new Vector3(15, 0, 0), new Vector3(10, 20, 40));
        MapBox("WallWest", new Vector3(-15, 0, 0), new Vector3(10, 20, 40));

        // Five spawn points on a circle around the centre, facing inward.
        var spawns = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            float angle = 45 + i * 72;
            float rad = angle * Mathf.Deg2Rad;
            GameObject p = Build.Object("SpawnPoint" + (i + 1), null, new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad)) * 6);
            p.transform.rotation = Quaternion.Euler(0, angle + 180, 0);
            p.AddComponent<SpawnPoint>();
            spawns[i] = p.transform;
        }

        GameObject cam = Build.Object("MainCamera", null, new Vector3(0, 18, -14));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(50, 0, 0);
        cam.AddComponent<Camera>();
        Build.Add<XSimpleShaker>(cam, "shakerId", "main");
        cam.AddComponent<EnableCameraDepthInForward>();

        AudioCenter();
        // The menu's GreenTool is kept across scenes; this one stands in for it when a map is
        // started directly (a second one destroys itself), since the loading screen calls it.
        Build.Object("GreenTool").AddComponent<GreenTool>();

        // Prefabs: crystals, sparks, cars and pickups.
        Spar spar = Build.Prefab(() =>
        {
            GameObject go = Build.Object("Spar");
            go.layer = SparLayer;
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 0.15f;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<Spar>();
            return go;
        }).GetComponent<Spar>();
        FxHit fxHit = Build.Prefab(() =>
        {
            GameObject go = Build.Object("FxHit");
            Build.Add<FxHit>(go, "particles", new[] { MapParticles("sparks", go.transform, false, 0.5f) });
            return go;
        }).GetComponent<FxHit>();
        var players = new CarPlayer[5];
        var ais = new CarAI[5];
        for (int i = 0; i < 5; i++)
        {
            players[i] = MapCar<CarPlayer>("CarPlayer" + i, spar, fxHit);
            ais[i] = MapCar<CarAI>("CarAI" + i, spar, fxHit);
        }
        GameObject powerFx = Build.Prefab(() =>
        {
            GameObject go = Build.Object("PowerFx");
            MapParticles("aura", go.transform, true, 1);
            return go;
        });
        var pickups = new PickupBase[] {
            MapPickup<PickupBonus>("PickupBonus", "sparPrefab", spar),
            MapPickup<PickupGrow>("PickupGrow"),
            MapPickup<PickupPower>("PickupPower", "powerFx_prefab", powerFx)
        };
        GameObject pickupSpawns = Build.Object("PickupSpawnController");
        Vector3[] pickupPoints = {
            Vector3.zero, new Vector3(-5, 0, 4), new Vector3(5, 0, 4), new Vector3(-5, 0, -4), new Vector3(5, 0, -4), new Vector3(0, 0, 7), new Vector3(0, 0, -7)
        };
        for (int i = 0; i < pickupPoints.Length; i++)
        {
            Build.Object("PickupPoint" + (i + 1), pickupSpawns.transform, pickupPoints[i]);
        }
        Build.Add<PickupSpawnController>(pickupSpawns, "pickup_prefabs", pickups);

        // The podium, off the arena: the holder drops in with the three places on it.
        GameObject stage = Build.Object("Stage", null, new Vector3(100, 0, 0));
        GameObject podium = Build.Object("Podium", stage.transform);
        var places = new[] {
            Build.Object("Place1", podium.transform, new Vector3(0, 1, 0)).transform,
            Build.Object("Place2", podium.transform, new Vector3(-2.5f, 0.6f, 0)).transform,
            Build.Object("Place3", podium.transform, new Vector3(2.5f, 0.3f, 0)).transform
        };
        GameObject fireworksGo = Build.Object("Fireworks", stage.transform, new Vector3(0, 4, 2));
        ParticleSystem fireworksParticle = fireworksGo.AddComponent<ParticleSystem>();
        fireworksParticle.duration = 2;
        fireworksParticle.loop = false;
        fireworksParticle.playOnAwake = false;
        XPresetFireworks fireworks = Build.Add<XPresetFireworks>(fireworksGo, "particle", fireworksParticle);

        RectTransform canvas = Build.Canvas("Canvas");
        UIMenuGame menuGame = GameMenu(canvas);
        UIMenuTouchCtl menuTouchCtl = TouchMenu(canvas);
        UIMenuPrepare menuPrepare = PrepareMenu(canvas);
        RectTransform flashRoot = Build.UI("UIMenuFlash", canvas);
        UIMenuFlash menuFlash = Build.Add<UIMenuFlash>(flashRoot.gameObject, "flashImg", Build.Image("Flash", flashRoot));
        UIMenuOver menuOver = OverMenu(canvas, podium.transform, cam, fireworks);

        Build.Add<GameController>(Build.Object("GameController"),
            "carsPlayerPrefabs", players, "carsAiPrefabs", ais, "carSpawnPoints", spawns, "slipperyZone", map == 4,
            "menuGame", menuGame, "menuTouchCtl", menuTouchCtl, "menuPrepare", menuPrepare, "menuFlash", menuFlash,
            "menuOver", menuOver, "rankingStagePlaces", places);
    }

    static void MapBox(string name, Vector3 position, Vector3 size)
    {
        Build.Object(name, null, position).AddComponent<BoxCollider>().size = size;
    }

    static GameObject MapSphere(string name, Transform parent, Vector3 position, float radius, string tag)
    {
        GameObject go = Build.Object(name, parent, position);
        go.tag = tag;
        go.layer = parent.gameObject.layer;
        go.AddComponent<SphereCollider>().radius = radius;
        return go;
    }

    static ParticleSystem MapParticles(string name, Transform parent, bool loop, float duration)
    {
        ParticleSystem ps = Build.Object(name, parent).AddComponent<ParticleSystem>();
        ps.loop = loop;
        ps.duration = duration;
        ps.playOnAwake = false;
        return ps;
    }

    /// <summary>
    /// A car prefab: a body without gravity on the "car" layer, a head sphere at the front that
    /// reaches another car's body before the bodies meet, four drivers, a model and the rush effect.
    /// </summary>
    static T MapCar<T>(string name, Spar spar, FxHit fxHit) where T : CarBase
    {
        return Build.Prefab(() =>
        {
            GameObject root = Build.Object(name);
            root.layer = CarLayer;
            root.AddComponent<Rigidbody>().useGravity = false;
            MapSphere("car_head", root.transform, new Vector3(0, 0.65f, 0.6f), 0.45f, "car_head");
            MapSphere("car_body", root.transform, new Vector3(0, 0.65f, -0.1f), 0.6f, "car_body");
            Build.Object("model", root.transform).AddComponent<MeshRenderer>();
            var drivers = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                drivers[i] = Build.Object("driver_" + i, root.transform, new Vector3(0, 0.9f, -0.2f));
            }
            GameObject fx = Build.Object("FxCarRush", root.transform, new Vector3(0, 0.4f, -0.8f));
            AudioSource rushAudio = fx.AddComponent<AudioSource>();
            rushAudio.clip = Build.Clip("snd_rush");
            rushAudio.loop = true;
            rushAudio.playOnAwake = false;
            FxCarRush fxRush = Build.Add<FxCarRush>(fx, "rushAudio", rushAudio,
                "particles", new[] { MapParticles("flame", fx.transform, true, 1), MapParticles("smoke", fx.transform, true, 1) });
            Build.Add<T>(root, "drivers", drivers, "fxRush", fxRush, "sparPrefab", spar, "FxHitPrefab", fxHit);
            return root;
        }).GetComponent<T>();
    }

    /// <summary>A pickup prefab: trigger sphere, main holder with a model, halo holder, and its pick particle.</summary>
    static T MapPickup<T>(string name, params object[] fields) where T : PickupBase
    {
        return Build.Prefab(() =>
        {
            GameObject root = Build.Object(name);
            SphereCollider trigger = root.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0, 0.6f, 0);
            trigger.radius = 0.6f;
            GameObject main = Build.Object("main", root.transform, new Vector3(0, 0.6f, 0));
            main.AddComponent<MeshRenderer>();
            Build.Fill(Build.Add<T>(root, "mainHolder", main.transform,
                "haloHolder", Build.Object("halo", root.transform).transform,
                "pickParticle", MapParticles("pickParticle", root.transform, false, 1)), fields);
            return root;
        }).GetComponent<T>();
    }

    /// <summary>A button named after the handler it calls, with an optional caption.</summary>
    static RectTransform MapButton(string method, Transform parent, float x, float y, string caption = null)
    {
        RectTransform button = Build.Rect(Build.Image(method, parent, x, y));
        if (caption != null)
        {
            Build.Label(method + "Label", button, caption);
        }
        return button;
    }

    static GameObject MapIcon(string name, Transform parent)
    {
        return Build.Image(name, parent).gameObject;
    }

    /// <summary>
    /// The race overlay. Holders sit on edge anchors so that their closed offsets put them off the
    /// screen.
    /// </summary>
    static UIMenuGame GameMenu(RectTransform canvas)
    {
        RectTransform root = Build.UI("UIMenuGame", canvas);

        RectTransform top = Build.UI("TopBar", Build.UI("TopAnchor", root, 0, 320), 0, 200);
        RectTransform music = MapButton("OnTapMusic", top, 300, 0);
        RectTransform sound = MapButton("OnTapFxSound", top, 400, 0);
        RectTransform indicator = MapButton("OnTapIndicator", top, 500, 0);
        MapButton("OnTapClose", top, 600, 0);
        RectTransform closeTips = Build.UI("CloseTips", root, 0, 100);
        Build.Label("CloseTipsLabel", closeTips, "Tap close again to quit");

        RectTransform timer = Build.UI("TimerBox", Build.UI("LeftAnchor", root, -560, 280), -200, 0);
        RectTransform warning = Build.UI("TimerWarning", timer);
        Text timerLabel = Build.Label("Timer", warning, "1:30");
        RectTransform needle = Build.UI("TimerNeedle", timer);
        Image progress = Build.Image("TimerBar", timer, 0, -40);

        RectTransform side = Build.UI("SideBar", Build.UI("RightAnchor", root, 540, 0), 200, 0);
        var infos = new UIItemGamePlayerInfo[4];
        for (int i = 0; i < 4; i++)
        {
            infos[i] = GamePlayerInfo(i + 1, Build.UI("Player" + (i + 1), side, 0, 150 - 100 * i));
        }

        RectTransform help = Build.UI("HelpHolder", Build.UI("BottomAnchor", root, -500, -330), 0, -100);
        MapButton("OnTapHelp", help, 0, 0, "Help");
        Build.Label("HelpText", help, "P1: A D turn, W rush.  P2: Left Right turn, Up rush.", 0, -110);
        GameObject fold = MapButton("OnTapFoldHelp", help, 150, -60, "Fold").gameObject;

        var markers = new UIItemPlayerIndicator[3];
        for (int i = 0; i < 3; i++)
        {
            RectTransform holder = Build.UI("Indicator" + (i + 1), root);
            Image mark = Build.Image("Marker" + (i + 1), holder);
            Build.Label("P" + (i + 1) + "Marker", mark.transform, "P" + (i + 1));
            markers[i] = Build.Add<UIItemPlayerIndicator>(holder.gameObject, "anchor", Build.Rect(mark), "color", mark);
        }

        return Build.Add<UIMenuGame>(root.gameObject,
            "topBarHolder", top, "sideBarHolder", side, "timerHolder", timer, "helpHolder", help, "btnFold", fold,
            "timerLabel", timerLabel, "timerNeedle", needle, "timerProgress", progress, "timerWarning", warning,
            "iconMusicOn", MapIcon("MusicOn", music), "iconMusicOff", MapIcon("MusicOff", music),
            "iconFxSoundOn", MapIcon("FxSoundOn", sound), "iconFxSoundOff", MapIcon("FxSoundOff", sound),
            "iconIndicatorOn", MapIcon("IndicatorOn", indicator), "iconIndicatorOff", MapIcon("IndicatorOff", indicator),
            "closeTipsHolder", closeTips, "playerInfos", infos, "indicators", markers);
    }

    static UIItemGamePlayerInfo GamePlayerInfo(int n, RectTransform row)
    {
        string p = "P" + n;
        RectTransform bar = Build.UI(p + "PowerBar", row, 0, -35);
        bar.sizeDelta = new Vector2(120, 10);
        Image fill = Build.Image(p + "Power", bar);
        Build.Rect(fill).sizeDelta = new Vector2(120, 10);
        return Build.Add<UIItemGamePlayerInfo>(row.gameObject,
            "labelName", Build.Label(p + "Name", row, "", 0, 20), "labelScore", Build.Label(p + "Score", row, "0", 0, -5),
            "barRect", bar, "barIndicator", Build.Rect(fill), "barColor", fill,
            "typePlayer", MapIcon(p + "Human", row), "typeAI", MapIcon(p + "AI", row));
    }

    /// <summary>The joystick and the rush button; the button's press calls OnTapRush.</summary>
    static UIMenuTouchCtl TouchMenu(RectTransform canvas)
    {
        RectTransform root = Build.UI("UIMenuTouchCtl", canvas);
        RectTransform stickHolder = Build.UI("JoystickHolder", Build.UI("JoystickAnchor", root, -480, -200));
        RectTransform pad = Build.UI("Joystick", stickHolder);
        pad.sizeDelta = new Vector2(200, 200);
        XUI.XJoyStick stick = Build.Add<XUI.XJoyStick>(pad.gameObject, "touchPad", pad, "stick", Build.Rect(Build.Image("Stick", pad)));
        RectTransform rushHolder = Build.UI("RushHolder", Build.UI("RushAnchor", root, 480, -200));
        RectTransform rush = Build.Rect(Build.Image("RushButton", rushHolder));
        UIMenuTouchCtl menu = Build.Add<UIMenuTouchCtl>(root.gameObject,
            "useTouchCtl", TouchControls, "joystickHolder", stickHolder, "btnRushHolder", rushHolder, "stick", stick);
        var press = new UnityEvent();
        press.AddPersistentCall(menu, "OnTapRush", rush);
        Build.Add<XUI.XButton>(rush.gameObject, "onPressBegin", press);
        return menu;
    }

    static UIMenuPrepare PrepareMenu(RectTransform canvas)
    {
        RectTransform root = Build.UI("UIMenuPrepare", canvas);
        RectTransform bg = Build.Rect(Build.Image("PrepareBg", root));
        string[] counts = { "3", "2", "1", "GO" };
        var counters = new RectTransform[4];
        for (int i = 0; i < 4; i++)
        {
            counters[i] = Build.Rect(Build.Label("Count" + counts[i], bg, counts[i]));
        }
        return Build.Add<UIMenuPrepare>(root.gameObject, "bgHolder", bg, "counterImgs", counters);
    }

    /// <summary>
    /// The results: podium names drop from the top edge, the ranking rows unfold in the middle and
    /// the two buttons rise from the bottom edge.
    /// </summary>
    static UIMenuOver OverMenu(RectTransform canvas, Transform podium, GameObject arenaCamera, XPresetFireworks fireworks)
    {
        RectTransform root = Build.UI("UIMenuOver", canvas);
        RectTransform topAnchor = Build.UI("TopAnchor", root, 0, 250);
        var pops = new RectTransform[3];
        var popNames = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            pops[i] = Build.UI("No" + (i + 1) + "Holder", topAnchor, i == 0 ? 0 : i == 1 ? -300 : 300, 200);
            popNames[i] = Build.Label("No" + (i + 1) + "Name", pops[i], "");
        }
        RectTransform ranking = Build.UI("RankingHolder", root);
        var infos = new UIItemOverPlayerInfo[4];
        for (int i = 0; i < 4; i++)
        {
            string r = "Rank" + (i + 1);
            RectTransform row = Build.UI(r, ranking, 0, 60 - 40 * i);
            infos[i] = Build.Add<UIItemOverPlayerInfo>(row.gameObject,
                "labelNameRanking", Build.Label(r + "Name", row, "", -100), "labelScore", Build.Label(r + "Score", row, "", 100),
                "labelNamePop", i < 3 ? popNames[i] : null,
                "typePlayer", Build.Label(r + "Player", row, "", -200), "typeAI", Build.Label(r + "AI", row, "AI", -200).gameObject);
        }
        RectTransform mainMenu = Build.UI("MainMenuHolder", Build.UI("BottomLeftAnchor", root, -150, -300), 0, -150);
        MapButton("OnTapMainMenu", mainMenu, 0, 0, "Main menu");
        RectTransform again = Build.UI("AgainHolder", Build.UI("BottomRightAnchor", root, 150, -300), 0, -150);
        MapButton("OnTapPlayAgain", again, 0, 0, "Play again");
        Image transit = Build.Image("TransitMask", root);
        CanvasGroup transitMask = transit.gameObject.AddComponent<CanvasGroup>();
        transitMask.alpha = 0;

        return Build.Add<UIMenuOver>(root.gameObject,
            "transitMask", transitMask, "stageCameraHolder", podium,
            "infoNo1Holder", pops[0], "infoNo2Holder", pops[1], "infoNo3Holder", pops[2],
            "rankingHolder", ranking, "playerInfos", infos, "btnMainMenuHolder", mainMenu, "btnAgainHolder", again,
            "needHideObjects", new[] { arenaCamera }, "fireworks", fireworks);
    }
}
