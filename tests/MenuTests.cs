using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene's steps, as a player types them.</summary>
static class MenuSteps
{
    /// <summary>The menu with the title open: the splash passed by a key.</summary>
    public static void ToTitle()
    {
        Game.Load("level_menu");
        Game.Do("wait 3", "key A", "wait 3");
    }

    /// <summary>Two human players, the players menu open.</summary>
    public static void ToPlayers()
    {
        ToTitle();
        Game.Do("click UIMenuTitle.OnTap2P", "wait 3");
    }

    public static T Part<T>(string field)
    {
        return Game.Get<T>(MainMenuController.Current, field);
    }

    public static bool Shows(string line)
    {
        return Host.Screen().Contains(line);
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static void SetPrivate(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}

/// <summary>Jobs 1 to 7: splash, title, settings, players, garage, maps and the loading screen.</summary>
public class MenuTests
{
    [Fact]
    public void SplashBlinksItsTipThenAnyKeyOpensTheTitleWithMenuMusic()
    {
        Game.Load("level_menu");
        Game.Do("wait 3");
        Assert.False(GreenTool.Current.Waiting);
        Assert.True(MenuSteps.Shows("text tips: Press any key"));
        Assert.DoesNotContain("music bgm_normal", Game.Output);

        Text tips = GameObject.Find("tips").GetComponent<Text>();
        float faintest = 1;
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            faintest = Mathf.Min(faintest, tips.color.a);
        }
        Assert.True(faintest < 0.1f);

        Game.Do("key A", "wait 3");
        Assert.Contains("music bgm_normal", Game.Output);
        Assert.False(MenuSteps.Part<UIMenuSplash>("menuSplash").gameObject.activeSelf);
        Assert.True(MenuSteps.Part<UIMenuTitle>("menuTitle").Opened);
        Assert.True(MenuSteps.Part<UIMenuSettings>("menuSettings").Opened);
        Assert.True(MenuSteps.Shows("text OnTap2P: 2 Players"));
    }

    [Fact]
    public void ThreePlayersMakesThreeHumanSlotsAndOpensThePlayersMenu()
    {
        MenuSteps.ToTitle();
        Game.Do("click UIMenuTitle.OnTap3P", "wait 3");

        var types = DataCenter.Current.playersList.Select(p => p.type).ToArray();
        var human = GamePlayerDefine.GamePlayerType.Player;
        Assert.Equal(new[] { human, human, human, GamePlayerDefine.GamePlayerType.AI }, types);
        Assert.False(MenuSteps.Part<UIMenuTitle>("menuTitle").Opened);
        Assert.False(MenuSteps.Part<UIMenuSettings>("menuSettings").Opened);
        Assert.True(MenuSteps.Part<UIMenuPlayers>("menuPlayers").Opened);
        Assert.True(MenuSteps.Shows("text humanP3: P3 Human"));
        Assert.True(MenuSteps.Shows("text aiP4: P4 AI"));
    }

    [Fact]
    public void LanguageSwitchIsSavedAndRedrawsTextsLogoAndNames()
    {
        MenuSteps.ToTitle();
        XLocalizeBase.ChangeLanguage(SystemLanguage.English);
        Text name = GameObject.Find("nameP1").GetComponent<Text>();
        Image logo = GameObject.Find("logo").GetComponent<Image>();

        Game.Do("click UIMenuSettings.OnTapLanguage", "wait 1");
        Assert.Equal(SystemLanguage.ChineseSimplified, XLocalizeBase.CurrentLanguage);
        Assert.Equal((int)SystemLanguage.ChineseSimplified, PlayerPrefs.GetInt("xLocalize.language"));
        Assert.True(MenuSteps.Shows("text titleLabel: 碰碰车大乱斗"));
        Assert.Equal("logo_cn", logo.sprite.name);
        Assert.Contains(name.text, c => c > 127);
        Assert.Equal(DataCenter.Current.playersList[0].playerName, name.text);

        Game.Do("click UIMenuSettings.OnTapLanguage", "wait 1");
        Assert.Equal(SystemLanguage.English, XLocalizeBase.CurrentLanguage);
        Assert.True(MenuSteps.Shows("text titleLabel: Bumper Cars Party"));
        Assert.Equal("logo_en", logo.sprite.name);
        Assert.True(name.text.All(c => c < 128));
    }

    [Fact]
    public void MusicAndEffectsSwitchesFlipTheirIconsAndHelpUnfoldsAndFolds()
    {
        MenuSteps.ToTitle();
        AudioSource music = Game.Get<AudioSource>(XAudioCenter.Current, "audioBgMusic");

        Game.Do("click UIMenuSettings.OnTapMusic", "wait 1");
        Assert.False(XAudioCenter.BgMusicOn);
        Assert.False(music.enabled);
        Assert.True(MenuSteps.Shows("text iconMusicOffLabel: off"));
        Assert.False(MenuSteps.Shows("text iconMusicOnLabel: on"));

        Game.Do("click UIMenuSettings.OnTapFxSound", "wait 1");
        Assert.False(XAudioCenter.FxSoundOn);
        Assert.True(MenuSteps.Shows("text iconFxSoundOffLabel: off"));
        Assert.False(MenuSteps.Shows("text iconFxSoundOnLabel: on"));

        RectTransform panel = GameObject.Find("panelHolder").GetComponent<RectTransform>();
        // Folded, the fold catcher's CanvasGroup takes no taps; unfolded, it folds the panel.
        Game.Do("click UIMenuSettings.OnTapFold");
        Assert.Contains("? click UIMenuSettings.OnTapFold: ", Game.Output);
        Game.Do("click UIMenuSettings.OnTapHelp", "wait 1");
        Assert.Equal(300, panel.anchoredPosition.x, 1);
        Game.Do("click UIMenuSettings.OnTapFold", "wait 1");
        Assert.Equal(0, panel.anchoredPosition.x, 1);
        Game.Do("click UIMenuSettings.OnTapHelp", "wait 1");
        Assert.Equal(300, panel.anchoredPosition.x, 1);
        Game.Do("click UIMenuSettings.OnTapHelp", "wait 1");
        Assert.Equal(0, panel.anchoredPosition.x, 1);
    }

    [Fact]
    public void PlayersMenuMarksSlotsCyclesDifficultyAndNavigates()
    {
        MenuSteps.ToPlayers();
        Assert.True(MenuSteps.Shows("text humanP2: P2 Human"));
        Assert.True(MenuSteps.Shows("text aiP3: P3 AI"));
        Assert.True(MenuSteps.Shows("text easyP3: Easy"));
        Assert.False(MenuSteps.Shows("text easyP1: Easy"));

        var showers = MenuSteps.Part<CarShower[]>("carShowers");
        for (int i = 0; i < 4; i++)
        {
            Assert.True(showers[i].Showing);
            Assert.Equal(DataCenter.Current.playersList[i].PlayerCar, Game.Get<int>(showers[i], "carCache"));
            Assert.Equal(DataCenter.Current.playersList[i].PlayerDriver, Game.Get<CarBase>(showers[i], "currentCar").Driver);
        }

        // Slot 1 is human: its difficulty button is hidden, so a tap can't reach it.
        Game.Do("click UIMenuPlayers.OnTapDifficultyP1");
        Assert.Contains("? click UIMenuPlayers.OnTapDifficultyP1: ", Game.Output);
        Assert.DoesNotContain("sound snd_buttonSmall", Game.Output);
        Game.Do("click UIMenuPlayers.OnTapDifficultyP3", "wait 1");
        Assert.Equal(AIData.AIDifficulty.normal, DataCenter.Current.playersList[2].aiDifficulty);
        Assert.True(MenuSteps.Shows("text normalP3: Normal"));
        Assert.False(MenuSteps.Shows("text easyP3: Easy"));

        Game.Do("click UIMenuPlayers.OnTapNext", "wait 3");
        Assert.True(MenuSteps.Part<UIMenuMaps>("menuMaps").Opened);
        Game.Do("click UIMenuMaps.OnTapPrev", "wait 3");
        Assert.True(MenuSteps.Part<UIMenuPlayers>("menuPlayers").Opened);
        Game.Do("click UIMenuPlayers.OnTapPrev", "wait 3");
        Assert.True(MenuSteps.Part<UIMenuTitle>("menuTitle").Opened);
        Assert.False(MenuSteps.Part<UIMenuPlayers>("menuPlayers").Opened);
    }

    [Fact]
    public void GarageChangesNameColourAndCarWithWrapAndKeepsTheTurn()
    {
        MenuSteps.ToPlayers();
        Game.Do("click UIMenuPlayers.OnTapP2Set", "wait 3");
        GamePlayerDefine slot = DataCenter.Current.playersList[1];
        CarShower shower = MenuSteps.Part<CarShower[]>("carShowers")[1];
        Assert.True(MenuSteps.Part<UIMenuGarage>("menuGarage").Opened);
        Assert.True(MenuSteps.Shows("text labelName: " + slot.playerName));
        Assert.Equal(200, GameObject.Find("GarageCamera").transform.position.x, 1);

        string oldName = slot.playerName;
        Game.Do("click UIMenuGarage.OnTapChangeName", "wait 1");
        Assert.NotEqual(oldName, slot.playerName);
        Assert.True(MenuSteps.Shows("text labelName: " + slot.playerName));

        Game.Do("click UIMenuGarage.OnTapColorPrev", "wait 1", "click UIMenuGarage.OnTapColorPrev", "wait 1");
        Assert.Equal(CarBase.colors.Length - 1, slot.PlayerColor);
        Assert.Equal(CarBase.CarColorOf(slot.PlayerColor), GameObject.Find("iconColor").GetComponent<Image>().color);

        CarBase oldCar = Game.Get<CarBase>(shower, "currentCar");
        Vector3 turn = oldCar.GetComponent<AutoRotate>().Rot;
        Game.Do("click UIMenuGarage.OnTapCarPrev");
        CarBase newCar = Game.Get<CarBase>(shower, "currentCar");
        Assert.True(oldCar != newCar);
        Assert.Equal(turn.y, newCar.GetComponent<AutoRotate>().Rot.y, 2);
        Game.Do("wait 1", "click UIMenuGarage.OnTapCarPrev", "wait 1");
        Assert.Equal(4, slot.PlayerCar);
        Assert.True(MenuSteps.Shows("text iconCar5Label: Car 5"));

        Game.Do("click UIMenuGarage.OnTapDriverNext", "wait 1");
        Assert.Equal(2, slot.PlayerDriver);
        Assert.Equal(2, Game.Get<CarBase>(shower, "currentCar").Driver);

        Game.Do("click UIMenuGarage.OnTapDone", "wait 3");
        Assert.True(MenuSteps.Part<UIMenuPlayers>("menuPlayers").Opened);
        Assert.False(MenuSteps.Part<UIMenuGarage>("menuGarage").Opened);
    }

    [Fact]
    public void MapsMoveTheTickAndFightLoadsTheMapThroughTheLoadingScreen()
    {
        MenuSteps.ToPlayers();
        Game.Do("click UIMenuPlayers.OnTapNext", "wait 3", "click UIMenuMaps.OnTapMap 2", "wait 1");
        Assert.Equal(2, DataCenter.Current.MapIndex);
        Assert.True(MenuSteps.Shows("text tick3: [selected]"));
        Assert.False(MenuSteps.Shows("text tick1: [selected]"));

        Game.Do("click UIMenuMaps.OnTapFight", "wait 1");
        Assert.Equal("level_loading", MenuSteps.Scene);
        Game.Do("wait 10");
        Assert.Equal("level_3", MenuSteps.Scene);
    }

    [Fact]
    public void LoadingBarCountsToAHundredThenOpensTheMapAndPlayAgainReloadsIt()
    {
        MenuSteps.ToPlayers();
        Game.Do("click UIMenuPlayers.OnTapNext", "wait 3", "click UIMenuMaps.OnTapMap 1", "wait 1",
            "click UIMenuMaps.OnTapFight", "wait 1");
        Assert.Equal("level_loading", MenuSteps.Scene);
        Text label = GameObject.Find("labelProgress").GetComponent<Text>();
        Assert.Equal("0%", label.text);

        var shown = new System.Collections.Generic.List<int>();
        float bar = 0;
        while (MenuSteps.Scene == "level_loading" && shown.Count < 1200)
        {
            shown.Add(int.Parse(label.text.TrimEnd('%')));
            bar = GameObject.Find("barIndicator").transform.localScale.x;
            Host.Frame();
        }
        Assert.Equal("level_2", MenuSteps.Scene);
        Assert.Equal(100, shown.Last());
        Assert.Equal(1, bar, 2);
        Assert.Equal(shown.OrderBy(p => p), shown);
        Assert.Contains(50, shown);

        XLoadingBase.LeadAgain("level_loading");
        Game.Do("wait 1");
        Assert.Equal("level_loading", MenuSteps.Scene);
        Game.Do("wait 10");
        Assert.Equal("level_2", MenuSteps.Scene);
        Assert.Equal(2, Game.Output.Split("loading scene: level_2").Length - 1);
    }

    [Fact]
    public void StoredLanguageIsKeptAcrossARestartAndABadOneFallsBackToTheSystems()
    {
        Game.Load("level_menu");
        XLocalizeBase.ChangeLanguage(SystemLanguage.Chinese);
        typeof(XLocalizeBase).GetField("localization", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, SystemLanguage.Unknown);
        SceneManager.LoadScene("level_menu");
        Host.Frame();
        Assert.Equal(SystemLanguage.ChineseSimplified, XLocalizeBase.CurrentLanguage);
        Assert.Equal("碰碰车大乱斗", GameObject.Find("titleLabel").GetComponent<Text>().text);

        PlayerPrefs.SetInt("xLocalize.language", 12345);
        typeof(XLocalizeBase).GetField("localization", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, SystemLanguage.Unknown);
        SystemLanguage resolved = XLocalizeBase.CurrentLanguage;
        Assert.NotEqual(SystemLanguage.Unknown, resolved);
        Assert.Equal((int)resolved, PlayerPrefs.GetInt("xLocalize.language"));
    }
}

/// <summary>Jobs 20, 22, 24 and 25, and the object pool, shaker and tweens that src runs.</summary>
public class MenuPartsTests
{
    [Fact]
    public void FpsCounterShowsItsLabelAndStepsQualityUpWhenFastAndDownWhenSlow()
    {
        Game.Load("level_menu");
        QualitySettings.SetQualityLevel(2);
        Game.Do("wait 2");
        Assert.Contains(Host.Screen(), line => line.StartsWith("gui FPS: "));
        Assert.True(QualitySettings.GetQualityLevel() > 2);

        int level = QualitySettings.GetQualityLevel();
        SlowFrame(Game.Find<XFpsStat>());
        Assert.Equal(level - 1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void FpsQualityStepsStopAtTheTopAndBottomLevels()
    {
        Game.Load("level_menu");
        int top = QualitySettings.names.Length - 1;
        QualitySettings.SetQualityLevel(top);
        Game.Do("wait 3");
        Assert.Equal(top, QualitySettings.GetQualityLevel());

        XFpsStat fps = Game.Find<XFpsStat>();
        QualitySettings.SetQualityLevel(1);
        SlowFrame(fps);
        SlowFrame(fps);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// One frame measured as slow after slow frames for a whole optTime: frames here are not
    /// paced, so the last frame's time is set ahead (a negative span reads as 0 fps).
    /// </summary>
    static void SlowFrame(XFpsStat fps)
    {
        MenuSteps.SetPrivate(fps, "optTimeCounter", -1f);
        MenuSteps.SetPrivate(fps, "lastUpdateTimeCache", Time.realtimeSinceStartup + 100);
        Host.Frame();
    }

    [Fact]
    public void WebBridgeStaysIdleOffTheWebAndEvalsScriptsById()
    {
        Game.Load("level_menu");
        Game.Do("wait 1");
        Assert.False(GreenTool.Current.Is4399);
        Assert.False(GreenTool.Current.Waiting);
        Assert.False(GreenTool.Current.Trigger("['enter_title']"));

        SceneManager.LoadScene("level_menu");
        Game.Do("wait 1");
        Assert.Single(Game.Output.Split('\n'), line => line == "eval console.log('init')");

        XEvalForWeb web = Game.Find<XEvalForWeb>();
        web.Eval("share");
        Assert.Contains("eval console.log('share')", Game.Output);
        web.Eval("nothing");
        Assert.Contains("error: ", Game.Output);
        Assert.DoesNotContain("eval console.log('nothing')", Game.Output);
    }

    [Fact]
    public void WatermarkIsHiddenOffTheWebAndShownWhenForcedAs4399()
    {
        Game.Load("level_menu");
        Game.Do("wait 0.5");
        GameObject mark = Game.Get<GameObject[]>(Game.Find<XWatermarkFor4399>(), "watermarks")[0];
        Assert.False(mark.activeSelf);

        GameObject forced = Build.Object("forcedMark");
        Build.Add<XWatermarkFor4399>(Build.Object("XWatermarkForced"), "watermarks", new[] { forced }, "forceAs4399", true);
        Game.Do("wait 0.5");
        Assert.True(forced.activeSelf);
    }

    [Fact]
    public void BasicsCubesMoveByTheOffsetInOneSecondAndBackInTheNext()
    {
        Game.Load("Basics");
        Transform a = GameObject.Find("cubeA").transform;
        Transform b = GameObject.Find("cubeB").transform;
        Game.Do("wait 1");
        Assert.Equal(-4, a.position.x, 1);
        Assert.Equal(2, a.position.y, 1);
        Assert.Equal(0, b.position.x, 1);
        Assert.Equal(2, b.position.y, 1);
        Assert.Contains("model cubeA (-4.00, 2.00, 0.00) heading 0", Host.Screen());
        Game.Do("wait 1");
        Assert.Equal(-2, a.position.x, 1);
        Assert.Equal(0, a.position.y, 1);
        Assert.Equal(2, b.position.x, 1);
    }

    [Fact]
    public void SequencesTargetRisesTurnsThenFlattensWhileSlidingRight()
    {
        Game.Load("Sequences");
        Transform cube = GameObject.Find("Cube").transform;
        Game.Do("wait 1");
        // The X slide spans both steps (2 s) on DOTween's default ease, OutQuad: 3 of 4 at half time.
        Assert.Equal(2, cube.position.y, 1);
        Assert.Equal(135, cube.eulerAngles.y, 0);
        Assert.Equal(3, cube.position.x, 1);
        Assert.Equal(1, cube.localScale.y, 1);
        Game.Do("wait 1");
        Assert.Equal(0.2f, cube.localScale.y, 1);
        Assert.Equal(4, cube.position.x, 1);
        Assert.Contains("model Cube (4.00, 2.00, 0.00) heading 135 scale (1.00, 0.20, 1.00)", Host.Screen());
    }

    [Fact]
    public void SmallPartsTurnShowerCarsSetCameraDepthAndMarkFiveSpawnPoints()
    {
        Game.Load("level_menu");
        Game.Do("wait 0.5");
        Transform car = Game.Get<CarBase>(MenuSteps.Part<CarShower[]>("carShowers")[0], "currentCar").transform;
        float before = car.localEulerAngles.y;
        Game.Do("wait 1");
        Assert.Equal(30, (car.localEulerAngles.y - before + 360) % 360, 0);

        Game.Load("level_1");
        Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
        Assert.Equal(5, Object.FindObjectsOfType<SpawnPoint>().Length);
    }

    [Fact]
    public void PoolHandsBackPutObjectsReactivatedAndReleaseDestroysThem()
    {
        Game.Load("level_1");
        GameObject prefab = Build.Prefab(() => Build.Object("spark"));
        XGameObjectPool pool = XGameObjectPool.Current;

        GameObject first = pool.GrabFromPool(prefab, new Vector3(1, 0, 0));
        Assert.True(first != prefab);
        Assert.True(first.activeInHierarchy);
        Assert.Equal("spark", first.name);

        pool.DestroyToPool(first);
        Assert.False(first.activeSelf);
        GameObject again = pool.GrabFromPool(prefab, new Vector3(0, 0, 5));
        Assert.Same(first, again);
        Assert.True(again.activeSelf);
        Assert.Equal(new Vector3(0, 0, 5), again.transform.position);

        pool.DestroyToPool(again);
        pool.ReleasePool();
        Game.Do("wait 0.1");
        Assert.True(again == null);
        Assert.NotSame(pool, XGameObjectPool.Current);
        Assert.Null(XGameObjectPool.Current.GrabFromPool("spark"));
    }

    [Fact]
    public void ShakerAnswersByIdAndShakesTheCameraThenPutsItBack()
    {
        Game.Load("level_1");
        Game.Do("wait 0.1");
        Transform camera = Game.Find<XSimpleShaker>().transform;
        Vector3 rest = camera.localPosition;

        Assert.Equal(-1, XSimpleShaker.Shake("nobody", 1));
        Assert.Equal(-2, XSimpleShaker.Shake("", 1));
        Assert.Equal(-2, XSimpleShaker.Shake(null, 1));
        Assert.Equal(0, XSimpleShaker.Shake("main", 0.5f));
        Game.Do("wait 0.1");
        Assert.NotEqual(rest, camera.localPosition);
        Game.Do("wait 1");
        Assert.Equal(rest, camera.localPosition);
    }

    [Fact]
    public void GelTapSquashesAtAQuarterOfItsTimeAndEndsAtOne()
    {
        Game.Load("level_menu");
        RectTransform button = Build.UI("button", null);
        XUITools.Fx_buttonTap_scaleGel(button, 1.25f, 0.8f);
        Game.Do("wait 0.2");
        Assert.Equal(0.8f, button.localScale.x, 2);
        Assert.Equal(1.25f, button.localScale.y, 2);
        Game.Do("wait 0.7");
        Assert.Equal(Vector3.one, button.localScale);
    }

    [Fact]
    public void MusicFadeBringsTheVolumeToItsTargetOverItsTime()
    {
        MenuSteps.ToTitle();
        AudioSource music = Game.Get<AudioSource>(XAudioCenter.Current, "audioBgMusic");
        Assert.Equal(1, music.volume, 2);
        XAudioCenter.Current.FadeBGMusic(0.2f, 1);
        Game.Do("wait 0.5");
        Assert.Equal(0.6f, music.volume, 1);
        Game.Do("wait 0.6");
        Assert.Equal(0.2f, music.volume, 2);

        XAudioCenter.Current.PlayBGMusic("bgm_over", 1, 1);
        XAudioCenter.Current.PlayBGMusic("bgm_normal", 0.5f, 0.5f);
        Game.Do("wait 2.5");
        Assert.Equal(("bgm_normal", 1f), (music.clip.name, music.volume));
    }
}
