/*
 * Checks that a saver keeps its defined ids across new instances and falls back to defaults once a
 * stored verify key changes, that localized text falls back from the chosen language to English
 * and then to empty, that player slot indices wrap both ways while difficulty cycles, and that an
 * AI difficulty preset sets its rates.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 17 and 18, and the player slot and AI settings they store.</summary>
public class SavedDataTests
{
    /// <summary>
    /// Only "name" and "coins" are accepted as ids for this saver.
    /// </summary>
    class Saver : XSaver
    {
        protected override string[] OnDefineIds()
        {
            return new[] { "name", "coins" };
        }
    }

    [Fact]
    public void SaverKeepsItsIdsAcrossReloadsAndResetsWhenTampered()
    {
        Game.Reset();
        var saver = new Saver();
        saver.Save("name", "Xaloc");
        saver.Save("coins", 12);
        // An id not returned by OnDefineIds is not saved and writes an error line to Game.Output.
        saver.Save("unknown", "x");
        Assert.Contains("error: ", Game.Output);

        var reloaded = new Saver();
        Assert.Equal("Xaloc", reloaded.LoadString("name"));
        Assert.Equal(12, reloaded.LoadInt("coins"));
        Assert.Equal(12.0, reloaded.LoadDouble("coins"));
        // "name" holds text, so reading it as an int gives the supplied default 7.
        Assert.Equal(7, reloaded.LoadInt("name", 7));

        // After this key changes, a new Saver reads empty and zero, yet saving still works; 3e9 is
        // beyond int range, so it is read back as a double.
        PlayerPrefs.SetInt("xsaver.verifyA", 5);
        var tampered = new Saver();
        Assert.Equal(string.Empty, tampered.LoadString("name"));
        Assert.Equal(0, tampered.LoadInt("coins"));
        tampered.Save("coins", 3e9);
        Assert.Equal(3e9, new Saver().LoadDouble("coins"));
    }

    [Fact]
    public void LocalizeFileReadsKeysAndFallsBackToEnglishThenEmpty()
    {
        Game.Reset();
        XLocalizeFile.Init(SystemLanguage.English, new TextAsset("@hello\nHello\n@bye\nBye\n@\nignored"), true);
        XLocalizeFile.Init(SystemLanguage.ChineseSimplified, new TextAsset("@hello\n你好\n@bye\n// later"), true);
        XLocalizeFile.Init(SystemLanguage.Chinese, new TextAsset("@only\n仅此"));
        XLocalizeBase.ChangeLanguage(SystemLanguage.Chinese);

        // Asking for Chinese lands on ChineseSimplified, and that choice is stored under
        // xLocalize.language.
        Assert.Equal(SystemLanguage.ChineseSimplified, XLocalizeBase.CurrentLanguage);
        Assert.Equal("你好", XLocalizeFile.LoadData("hello"));
        // The Chinese entry for bye has only a // line, so the English text is returned.
        Assert.Equal("Bye", XLocalizeFile.LoadData("bye"));
        Assert.Equal(string.Empty, XLocalizeFile.LoadData("missing"));
        Assert.Equal("仅此", XLocalizeFile.LoadData("only"));
        Assert.Equal((int)SystemLanguage.ChineseSimplified, PlayerPrefs.GetInt("xLocalize.language"));
    }

    [Fact]
    public void PlayerSlotsWrapBothWaysAndDifficultyCycles()
    {
        var d = new GamePlayerDefine();
        d.PlayerCar = -1;
        d.PlayerDriver = 9;
        d.PlayerColor = CarBase.colors.Length;
        // -1 wraps to the last car, 4; driver 9 wraps to 1; a color equal to the palette length
        // wraps to 0.
        Assert.Equal((4, 1, 0), (d.PlayerCar, d.PlayerDriver, d.PlayerColor));

        d.aiDifficulty = AIData.AIDifficulty.hard;
        d.SwitchDifficulty();
        Assert.Equal(AIData.AIDifficulty.crazy, d.aiDifficulty);
        // Switching past crazy wraps back to easy.
        d.SwitchDifficulty();
        Assert.Equal(AIData.AIDifficulty.easy, d.aiDifficulty);
    }

    [Fact]
    public void PresetDifficultySetsOnlyTheDifficultyFields()
    {
        var ai = new AIData();
        ai.SetPresetDifficulty(AIData.AIDifficulty.crazy);
        Assert.Equal((0.75f, 0.99f, 0.95f, 0.80f), (ai.RateTurning, ai.ThresholdMustRush, ai.ThresholdTryRush, ai.RateRush));
        Assert.Equal(5.5f, ai.ChaseTime);
    }
}
