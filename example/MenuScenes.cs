using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scene (splash, title, settings, players, garage, maps with four car showers), the
/// loading screen and DOTween's two example scenes. Closed menus park their holders off the screen
/// (or at scale 0), so their labels sit where the open position shows them and the closed one
/// hides them.
/// </summary>
public static partial class Scenes
{
    static void BuildMenu()
    {
        MainCamera(new Vector3(0, 1, -10));
        AudioCenter();
        Build.Object("GreenTool").AddComponent<GreenTool>();
        Build.Add<XFpsStat>(Build.Object("XFpsStat"), "notDestroy", true, "show", true);
        Build.Add<XEvalForWeb>(Build.Object("XEvalForWeb"),
            "evalInit", new[] { EvalItem("init", "console.log('init')") },
            "evalList", new[] { EvalItem("share", "console.log('share')"), EvalItem("more", "console.log('more')") });

        RectTransform canvas = Build.Canvas("Canvas");
        Build.Add<XWatermarkFor4399>(Build.Object("XWatermarkFor4399"),
            "watermarks", new[] { Build.Label("watermark", canvas, "4399.com", 560, -340).gameObject });

        // Splash: the mask fades the whole screen; the tip blinks until any key.
        RectTransform splash = Build.UI("UIMenuSplash", canvas);
        CanvasGroup splashMask = splash.gameObject.AddComponent<CanvasGroup>();
        Build.Label("splashTitle", splash, "BUMPER CARS", 0, 150);
        RectTransform splashTips = Build.UI("tipsHolder", splash, 0, -200);
        MenuButton("OnTapContinue", splash, 0, 0, null);
        Build.Add<UIMenuSplash>(splash.gameObject, "mask", splashMask, "tipsHolder", splashTips,
            "tips", Build.Label("tips", splashTips, "Press any key"),
            "waitingTxt", Build.Label("waitingTxt", splashTips, "Loading...").gameObject);

        // Title: the caption and logo are localized; closed it sits 500 up and the buttons 800 aside.
        RectTransform title = Build.UI("UIMenuTitle", canvas);
        RectTransform titleHolder = Build.UI("titleHolder", title);
        Text titleLabel = Build.Label("titleLabel", titleHolder, "Bumper Cars Party", 0, 250);
        Build.Add<XLocalizeText>(titleLabel.gameObject, "textDefault", "Bumper Cars Party", "textLocalization", new List<XLocalizeText.XLocalizeDataString> {
            Build.Fill(new XLocalizeText.XLocalizeDataString(), "language", SystemLanguage.English, "text", "Bumper Cars Party"),
            Build.Fill(new XLocalizeText.XLocalizeDataString(), "language", SystemLanguage.ChineseSimplified, "text", "碰碰车大乱斗")
        });
        Image logo = Build.Image("logo", titleHolder, 0, 170);
        Build.Add<XLocalizeSprite>(logo.gameObject, "spriteDefault", Build.Sprite("logo_en"), "spriteLocalization", new List<XLocalizeSprite.XLocalizeDataSprite> {
            Build.Fill(new XLocalizeSprite.XLocalizeDataSprite(), "language", SystemLanguage.ChineseSimplified, "sprite", Build.Sprite("logo_cn"))
        });
        RectTransform signature = Build.UI("signaturePHolder", title);
        Build.Label("signature", signature, "Made with Unity", 0, -330);
        Build.Add<UIMenuTitle>(title.gameObject, "titleHolder", titleHolder,
            "btn1PHolder", MenuHolder("btn1PHolder", title, "OnTap1P", 0, 60, "1 Player"),
            "btn2PHolder", MenuHolder("btn2PHolder", title, "OnTap2P", 0, -20, "2 Players"),
            "btn3PHolder", MenuHolder("btn3PHolder", title, "OnTap3P", 0, -100, "3 Players"),
            "signaturePHolder", signature);

        // Settings: a panel on the left edge, 300 off when closed; help unfolds it 300 further.
        RectTransform settings = Build.UI("UIMenuSettings", canvas);
        RectTransform panel = Build.UI("panelHolder", settings);
        MenuButton("OnTapLanguage", panel, -560, 250, "Language");
        RectTransform music = MenuButton("OnTapMusic", panel, -560, 180, "Music");
        RectTransform sound = MenuButton("OnTapFxSound", panel, -560, 110, "Sound");
        MenuButton("OnTapHelp", panel, -560, 40, "Help");
        Build.Label("helpText", panel, "Bump the others' cars with your car's head to score", -860, 0);
        RectTransform fold = MenuButton("OnTapFold", settings, 0, 0, null);
        fold.sizeDelta = new Vector2(1280, 720);
        Build.Add<UIMenuSettings>(settings.gameObject, "panelHolder", panel, "btnFold", fold.gameObject.AddComponent<CanvasGroup>(),
            "iconMusicOn", MenuIcon("iconMusicOn", music, "on"), "iconMusicOff", MenuIcon("iconMusicOff", music, "off"),
            "iconFxSoundOn", MenuIcon("iconFxSoundOn", sound, "on"), "iconFxSoundOff", MenuIcon("iconFxSoundOff", sound, "off"));

        // Players: a column per slot (name, human or AI, difficulty, garage), parked while closed.
        RectTransform players = Build.UI("UIMenuPlayers", canvas);
        RectTransform playersTips = Build.UI("tipsHolder", players);
        Build.Label("playersTip", playersTips, "Choose the players", 0, 300);
        RectTransform playerList = Build.UI("playerListHolder", players);
        var names = new Text[4];
        var human = new GameObject[4];
        var ai = new GameObject[4];
        var difficulty = new GameObject[4];
        var easy = new GameObject[4];
        var normal = new GameObject[4];
        var hard = new GameObject[4];
        var crazy = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            string p = "P" + (i + 1);
            RectTransform row = Build.UI("slot" + p, playerList, -450 + 300 * i, 0);
            names[i] = Build.Label("name" + p, row, "", 0, 150);
            human[i] = Build.Label("human" + p, row, p + " Human", 0, 100).gameObject;
            ai[i] = Build.Label("ai" + p, row, p + " AI", 0, 100).gameObject;
            RectTransform level = MenuButton("OnTapDifficulty" + p, row, 0, 40, null);
            difficulty[i] = level.gameObject;
            easy[i] = Build.Label("easy" + p, level, "Easy").gameObject;
            normal[i] = Build.Label("normal" + p, level, "Normal").gameObject;
            hard[i] = Build.Label("hard" + p, level, "Hard").gameObject;
            crazy[i] = Build.Label("crazy" + p, level, "Crazy").gameObject;
            MenuButton("OnTap" + p + "Set", row, 0, -40, "Garage " + p);
        }
        Build.Add<UIMenuPlayers>(players.gameObject, "tipsHolder", playersTips, "playerListHolder", playerList,
            "typesPlayer", human, "typesAI", ai, "btnsDifficulty", difficulty,
            "btnEasyLabels", easy, "btnNormalLabels", normal, "btnHardLabels", hard, "btnCrazyLabels", crazy,
            "btnPrevHolder", MenuHolder("btnPrevHolder", players, "OnTapPrev", -300, -280, "Back"),
            "btnNextHolder", MenuHolder("btnNextHolder", players, "OnTapNext", 300, -280, "Next"));

        // Garage: the attributes slide in from 1000 left (kept within 350 of the centre so that
        // they leave the screen), the camera moves to the slot's shower.
        RectTransform garage = Build.UI("UIMenuGarage", canvas);
        RectTransform attrs = Build.UI("attrsHolder", garage);
        Text labelName = Build.Label("labelName", attrs, "", 0, 150);
        MenuButton("OnTapChangeName", attrs, 250, 150, "New name");
        Build.Label("colourCaption", attrs, "Colour", -300, 80);
        Image iconColor = Build.Image("iconColor", attrs, 0, 80);
        Build.Label("carCaption", attrs, "Car", -300, 10);
        var cars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            cars[i] = MenuIcon("iconCar" + (i + 1), attrs, "Car " + (i + 1), 0, 10).gameObject;
        }
        Build.Label("driverCaption", attrs, "Driver", -300, -60);
        var drivers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            drivers[i] = MenuIcon("iconDriver" + (i + 1), attrs, "Driver " + (i + 1), 0, -60).gameObject;
        }
        string[] arrows = { "Color", "Car", "Driver" };
        for (int i = 0; i < 3; i++)
        {
            MenuButton("OnTap" + arrows[i] + "Prev", attrs, -120, 80 - 70 * i, "<");
            MenuButton("OnTap" + arrows[i] + "Next", attrs, 120, 80 - 70 * i, ">");
        }
        RectTransform garageTips = Build.UI("tipsHolder", garage);
        Build.Label("garageTip", garageTips, "Garage: pick a name, colour, car and driver", 0, 300);
        Build.Add<UIMenuGarage>(garage.gameObject, "iconsCar", cars, "iconsDriver", drivers, "tipsHolder", garageTips,
            "attrsHolder", attrs, "btnDoneHolder", MenuHolder("btnDoneHolder", garage, "OnTapDone", 0, -280, "Done"),
            "cameraHolder", MenuCamera("GarageCamera", null, new Vector3(90, 1, -6)).transform,
            "labelName", labelName, "iconColor", iconColor);

        // Maps: four maps with a tick each, parked while closed.
        RectTransform maps = Build.UI("UIMenuMaps", canvas);
        RectTransform mapsTips = Build.UI("tipsHolder", maps);
        Build.Label("mapsTip", mapsTips, "Choose a map", 0, 300);
        RectTransform mapList = Build.UI("mapListHolder", maps);
        var tickers = new RectTransform[4];
        for (int i = 0; i < 4; i++)
        {
            RectTransform map = MenuButton("OnTapMap", mapList, -450 + 300 * i, 0, "Map " + (i + 1));
            tickers[i] = (RectTransform)Build.Label("tick" + (i + 1), map, "[selected]", 0, -50).transform;
        }
        Build.Add<UIMenuMaps>(maps.gameObject, "tipsHolder", mapsTips, "mapListHolder", mapList, "tickers", tickers,
            "btnPrevHolder", MenuHolder("btnPrevHolder", maps, "OnTapPrev", -300, -280, "Back"),
            "btnFightHolder", MenuHolder("btnFightHolder", maps, "OnTapFight", 300, -280, "Fight!"));

        // Four showers 100 units apart (the garage camera goes to 100 + 100 p), one set of five
        // menu cars for all.
        var menuCars = new CarBase[5];
        for (int i = 0; i < 5; i++)
        {
            menuCars[i] = MenuCarPrefab(i + 1);
        }
        var showers = new CarShower[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject shower = Build.Object("CarShower" + (i + 1), null, new Vector3(100 + 100 * i, 0, 0));
            showers[i] = Build.Add<CarShower>(shower, "CarsMenuPrefabs", (CarBase[])menuCars.Clone(),
                "showerHolder", Build.Object("showerHolder", shower.transform).transform,
                "showerCamera", MenuCamera("showerCamera", shower.transform, new Vector3(0, 2, -6)), "labelPlayerName", names[i]);
        }

        Build.Add<MainMenuController>(Build.Object("MainMenuController"), "menuSplash", splash.GetComponent<UIMenuSplash>(),
            "menuTitle", title.GetComponent<UIMenuTitle>(), "menuSettings", settings.GetComponent<UIMenuSettings>(),
            "menuPlayers", players.GetComponent<UIMenuPlayers>(), "menuGarage", garage.GetComponent<UIMenuGarage>(),
            "menuMaps", maps.GetComponent<UIMenuMaps>(), "carShowers", showers);
    }

    static void BuildLoading()
    {
        MainCamera(new Vector3(0, 1, -10));
        AudioCenter();
        RectTransform canvas = Build.Canvas("Canvas");
        RectTransform loading = Build.UI("LoadingController", canvas);
        RectTransform content = Build.UI("contentHolder", loading);
        Build.Label("loadingTitle", content, "Loading", 0, 60);
        Build.Rect(Build.Image("barBackground", content)).sizeDelta = new Vector2(600, 20);
        RectTransform bar = Build.Rect(Build.Image("barIndicator", content));
        bar.sizeDelta = new Vector2(600, 20);
        Build.Add<LoadingController>(loading.gameObject, "contentHolder", content,
            "labelPregress", Build.Label("labelProgress", content, "0%", 0, -40), "barIndicator", bar);
    }

    static void BuildBasics()
    {
        MainCamera(new Vector3(0, 1, -10));
        Build.Add<Basics>(Build.Object("Basics"), "cubeA", MenuCube("cubeA", new Vector3(-2, 0, 0)), "cubeB", MenuCube("cubeB", new Vector3(2, 0, 0)));
    }

    static void BuildSequences()
    {
        MainCamera(new Vector3(0, 1, -10));
        Build.Add<Sequences>(Build.Object("Sequences"), "target", MenuCube("Cube", Vector3.zero));
    }

    static Camera MainCamera(Vector3 position)
    {
        Camera camera = MenuCamera("Main Camera", null, position);
        camera.tag = "MainCamera";
        return camera;
    }

    static Camera MenuCamera(string name, Transform parent, Vector3 position)
    {
        return Build.Object(name, parent, position).AddComponent<Camera>();
    }

    static Transform MenuCube(string name, Vector3 position)
    {
        GameObject cube = Build.Object(name, null, position);
        cube.AddComponent<MeshRenderer>();
        return cube.transform;
    }

    /// <summary>A button named after the handler that it calls; its caption is its own Text.</summary>
    static RectTransform MenuButton(string method, Transform parent, float x, float y, string caption)
    {
        if (caption == null)
        {
            return Build.UI(method, parent, x, y);
        }
        return Build.Rect(Build.Label(method, parent, caption, x, y));
    }

    /// <summary>A holder that the menu slides, with a button in it (none when method is null).</summary>
    static RectTransform MenuHolder(string name, Transform parent, string method, float x, float y, string caption)
    {
        RectTransform holder = Build.UI(name, parent);
        if (method != null)
        {
            MenuButton(method, holder, x, y, caption);
        }
        return holder;
    }

    /// <summary>An icon image with a caption under it, so that the screen print shows it.</summary>
    static Image MenuIcon(string name, Transform parent, string caption, float x = 80, float y = 0)
    {
        Image icon = Build.Image(name, parent, x, y);
        Build.Label(name + "Label", icon.transform, caption);
        return icon;
    }

    static XEvalDataItem EvalItem(string id, string script)
    {
        return Build.Fill(new XEvalDataItem(), "id", id, "eval", script);
    }

    /// <summary>A display car: CarPlayer disabled (no Rigidbody), turning, four drivers.</summary>
    static CarBase MenuCarPrefab(int n)
    {
        return Build.Prefab(() =>
        {
            GameObject car = Build.Object("menuCar" + n);
            car.AddComponent<MeshRenderer>();
            var drivers = new GameObject[4];
            for (int d = 0; d < 4; d++)
            {
                drivers[d] = Build.Object("driver" + (d + 1), car.transform, new Vector3(0, 0.6f, 0));
                drivers[d].AddComponent<MeshRenderer>();
            }
            Build.Add<AutoRotate>(car, "speed", new Vector3(0, 30, 0));
            Build.Add<CarPlayer>(car, "drivers", drivers).enabled = false;
            return car;
        }).GetComponent<CarPlayer>();
    }
}
