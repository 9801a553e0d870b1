/*
 * Switches the UI language through TextManager and checks labels, the flag icon, line spacing and
 * the saved choice. PlayerPrefs' UsedLanguage carries the choice to the next launch. Language
 * files hold msgid/msgstr pairs read from a Languages folder under Resources.folder. The last test
 * points that folder at the test data to load a made-up file.
 */
using System.IO;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : GameRun
{
    [Fact]
    public void ALanguageShowsItsTextsAndNamesAndIsLoadedAgainAtTheNextLaunch()
    {
        // Arabic labels pass through ArabicFixer and use line spacing -1. PassagScript.isArabic
        // follows the chosen language.
        Run("TextManager.SetLanguage local_ar", "MainMenuScript.ShowSettingsMenu");
        Text label = Get<Text>("Scene/Canvas/SettingsMenu/MusicLabel");
        Assert.Equal(ArabicFixer.Fix("الموسيقى"), label.text);
        Assert.Equal(-1f, label.lineSpacing);
        Assert.Equal("FlagAr", Get<Image>("Scene/Canvas/SettingsMenu/LanguageIcon").sprite.name);
        Assert.Equal("local_ar", PlayerPrefs.GetString("UsedLanguage"));
        Assert.True(PassagScript.isArabic);

        Relaunch();
        Run("MainMenuScript.ShowSettingsMenu");
        Assert.Equal(ArabicFixer.Fix("الموسيقى"), Get<Text>("Scene/Canvas/SettingsMenu/MusicLabel").text);
        Assert.Equal("FlagAr", Get<Image>("Scene/Canvas/SettingsMenu/LanguageIcon").sprite.name);
        // The Arabic choice keeps English character names in the current name set.
        Assert.Equal("Inna", RefScript.currNameset.Inna);

        Run("TextManager.SetLanguage local_en");
        Assert.Equal("Music", Get<Text>("Scene/Canvas/SettingsMenu/MusicLabel").text);
        // Returning to English restores line spacing 1 and the English flag.
        Assert.Equal(1f, Get<Text>("Scene/Canvas/SettingsMenu/MusicLabel").lineSpacing);
        Assert.False(PassagScript.isArabic);
        Assert.Equal("FlagEn", Get<Image>("Scene/Canvas/SettingsMenu/LanguageIcon").sprite.name);
    }

    [Fact]
    public void ALanguageWithoutItsFileFallsBackToEnglish()
    {
        // A language whose file is missing falls back to local_en and clears both the Arabic flag
        // and setLng.
        Run("TextManager.SetLanguage local_ar", "TextManager.SetLanguage local_xx");
        Assert.Equal("local_en", PlayerPrefs.GetString("UsedLanguage"));
        Assert.False(PassagScript.isArabic);
        Assert.False(TextManager.setLng);

        // The same fallback happens at launch for a saved language that has no file.
        PlayerPrefs.SetString("UsedLanguage", "local_fr");
        Relaunch();
        Assert.Equal("local_en", PlayerPrefs.GetString("UsedLanguage"));
        Assert.Equal("FlagEn", Get<Image>("Scene/Canvas/SettingsMenu/LanguageIcon").sprite.name);
        // After the launch fallback, GetText still returns keys unchanged. The explicit
        // LoadLanguage call below fills the English entries, and unknown keys keep coming back as
        // themselves.
        Assert.Equal("HOME", TextManager.GetText("HOME"));

        Assert.True(TextManager.LoadLanguage("local_en"));
        Assert.Equal("Home", TextManager.GetText("HOME"));
        Assert.Equal("Watch the whole video to earn gems", TextManager.GetText("VIDEO_NOT_FINISHED"));
        Assert.Equal("NO_SUCH_KEY", TextManager.GetText("NO_SUCH_KEY"));
    }

    [Fact]
    public void AMultiLineEntryAndALastEntryWithoutABlankLineAreRead()
    {
        string resources = Resources.folder;
        Directory.CreateDirectory(Path.Combine(data, "Languages"));
        // The line after msgstr that has no msgid is joined to its entry with a newline. The last
        // entry ends at end of file, with no blank line after it.
        File.WriteAllText(Path.Combine(data, "Languages", "local_te.txt"), "msgid \"RATE\"\nmsgstr \"Rate\"\nus now\n\nmsgid \"HOME\"\nmsgstr \"Home\"");
        // The folder is restored in finally, so a failed load cannot leave later tests reading
        // from the test data.
        Resources.folder = data;
        try { Assert.True(TextManager.LoadLanguage("local_te")); }
        finally { Resources.folder = resources; }
        Assert.Equal("Rate\nus now", TextManager.GetText("RATE"));
        Assert.Equal("Home", TextManager.GetText("HOME"));
    }
}
