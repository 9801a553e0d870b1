/*
 * Checks main-menu behaviour across launches: first-launch gems, the rate prompt, sound settings,
 * social rewards, calls to the Android activity and the back-key order. Activity calls and opened
 * links are read back from AndroidJavaObject.calls and Application.openedURLs. PlayerPrefs survive
 * Relaunch, so each launch sees the choices made before it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameRun
{
    [Fact]
    public void FirstLaunchGivesTenGemsThatALaterLaunchReads()
    {
        // A first launch starts at 10 gems, plays the menu music and sends Eclipse_Reklame() to
        // the activity. It also opens the daily reward panel, with the shop closed.
        Assert.Equal("10", Get<Text>("Scene/Canvas/MainMenu/Gems").text);
        Assert.Equal(10, PlayerPrefs.GetInt("gems"));
        Assert.True(Get<AudioSource>("Scene/AudioManager/Music").isPlaying);
        Assert.Equal("mainMenuAudio", Get<AudioSource>("Scene/AudioManager/Music").clip.name);
        Assert.Contains("Eclipse_Reklame()", AndroidJavaObject.calls);
        Assert.True(Find("Scene/Canvas/DailyReward").activeSelf);
        Assert.False(Find("Scene/Canvas/Shop").activeSelf);
        // With no native ad loaded, the menu slot shows the first cross-promo headline.
        Assert.Equal("Royal Ball", Get<Text>("Scene/Canvas/MainMenu/MainMenuAd/Headline").text);

        // The Instagram reward lands during the wait, and the relaunch reads 12 back from the
        // saved gems.
        Run("MainMenuScript.OpenInstagram", "wait 1");
        Relaunch();
        Assert.Equal("12", Get<Text>("Scene/Canvas/MainMenu/Gems").text);
    }

    [Fact]
    public void EveryThirdLaunchAsksToRateUntilThePlayerDeclines()
    {
        // Only the third launch asks for a rating. After declining, three more relaunches, which
        // pass the next third launch, stay quiet.
        Assert.False(Find("Scene/Canvas/RateMenu").activeSelf);
        Relaunch();
        Assert.False(Find("Scene/Canvas/RateMenu").activeSelf);
        Relaunch();
        Assert.True(Find("Scene/Canvas/RateMenu").activeSelf);
        Run("MainMenuScript.DontRateEverEverEverAgain");
        Assert.False(Find("Scene/Canvas/RateMenu").activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Relaunch();
            Assert.False(Find("Scene/Canvas/RateMenu").activeSelf);
        }
    }

    [Fact]
    public void RatingInTheSettingsEndsTheRatePrompt()
    {
        // Rating from settings calls the activity and also ends the prompt, so the third launch
        // below shows nothing.
        Run("SettingsMenuScript.Rate");
        Assert.Contains("Rate()", AndroidJavaObject.calls);
        Relaunch();
        Relaunch();
        Relaunch();
        Assert.False(Find("Scene/Canvas/RateMenu").activeSelf);
    }

    [Fact]
    public void MutedSoundStaysMutedAtTheNextLaunch()
    {
        // The toggle stops the music and mutes the effects source, and it switches both the
        // settings icon and the dropdown icon. The state returns at the next launch, including the
        // ringing source.
        Run("MainMenuScript.ShowSettingsMenu", "SettingsMenuScript.MusicToggle");
        Assert.False(Get<AudioSource>("Scene/AudioManager/Music").isPlaying);
        Assert.True(Get<AudioSource>("Scene/AudioManager/Effects").mute);
        Assert.Equal("MusicOff", Get<Image>("Scene/Canvas/SettingsMenu/MusicIcon").sprite.name);
        Assert.Equal("DropdownSoundOff", Get<Image>("Scene/Canvas/GameMenu/DropdownMenu/SoundIcon").sprite.name);

        Relaunch();
        Assert.False(Get<AudioSource>("Scene/AudioManager/Music").isPlaying);
        Assert.True(Get<AudioSource>("Scene/AudioManager/Ringing").mute);
        Run("MainMenuScript.ShowSettingsMenu");
        Assert.Equal("MusicOff", Get<Image>("Scene/Canvas/SettingsMenu/MusicIcon").sprite.name);
        // Toggling again restarts the music and unmutes effects.
        Run("SettingsMenuScript.MusicToggle");
        Assert.True(Get<AudioSource>("Scene/AudioManager/Music").isPlaying);
        Assert.False(Get<AudioSource>("Scene/AudioManager/Effects").mute);
        Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
    }

    [Fact]
    public void SoundEffectsPlayOnceEachAndNotWhileMuted()
    {
        AudioSource effects = Get<AudioSource>("Scene/AudioManager/Effects");
        // Each effect is played as a one-shot on the effects source. The page flip may pick any
        // clip whose name starts with "flip".
        Run("AudioManager.PlayClickSound");
        Assert.Equal("clickSound", effects.lastOneShot.name);
        Run("AudioManager.PlayTextClickSound");
        Assert.Equal("textClickSound", effects.lastOneShot.name);
        Run("AudioManager.PlayChangeSwipeSound");
        Assert.Equal("changeroomSwipeSound", effects.lastOneShot.name);
        Run("AudioManager.PlayPageFlipSounds");
        Assert.StartsWith("flip", effects.lastOneShot.name);
        // Knocking instead loads the ringing source and plays it until StopRinging.
        Run("AudioManager.PlayKnockingSound");
        Assert.Equal("knockingSound", Get<AudioSource>("Scene/AudioManager/Ringing").clip.name);
        Assert.True(Get<AudioSource>("Scene/AudioManager/Ringing").isPlaying);
        Run("AudioManager.StopRinging");
        Assert.False(Get<AudioSource>("Scene/AudioManager/Ringing").isPlaying);

        // While muted, none of these calls adds a one-shot, and the outgoing sound does not start
        // the ringing source.
        int played = effects.oneShots;
        Run("SettingsMenuScript.MusicToggle", "AudioManager.PlayClickSound", "AudioManager.PlayPageFlipSounds", "AudioManager.PlayOutgoingSound");
        Assert.Equal(played, effects.oneShots);
        Assert.False(Get<AudioSource>("Scene/AudioManager/Ringing").isPlaying);
    }

    [Fact]
    public void FacebookAndInstagramRewardTheFirstVisitOnly()
    {
        // The first Facebook visit adds 2 gems after the wait, shows the popup and hides its gem
        // icon. A second visit opens the page again but adds nothing. Instagram's first visit
        // still gives 2 more, 14 in all.
        Run("MainMenuScript.OpenFacebook", "wait 1");
        Assert.Equal(12, MainMenuScript.totalGems);
        Assert.True(Find("Scene/Canvas/RewardPopup").activeSelf);
        Assert.False(Find("Scene/Canvas/MainMenu/FacebookGem").activeSelf);
        Run("MainMenuScript.OpenFacebook", "wait 1");
        Assert.Equal(12, MainMenuScript.totalGems);
        Run("MainMenuScript.OpenInstagram", "wait 1");
        Assert.Equal(14, PlayerPrefs.GetInt("gems"));
        Assert.Equal(new[] { "https://www.facebook.com/SampleStudioPage/", "https://www.facebook.com/SampleStudioPage/",
            "https://www.instagram.com/sample_studio_page/" }, Application.openedURLs);
        // The Instagram gem stays hidden after a relaunch.
        Relaunch();
        Assert.False(Find("Scene/Canvas/MainMenu/InstaGem").activeSelf);
    }

    [Fact]
    public void SettingsLinksReachTheActivityAndTheDropdownToggles()
    {
        Run("SettingsMenuScript.Share", "SettingsMenuScript.MoreGames", "SettingsMenuScript.OpenPrivacyPolicy");
        Assert.Contains("Share()", AndroidJavaObject.calls);
        Assert.Contains("More()", AndroidJavaObject.calls);
        Assert.Contains("https://sites.google.com/view/bramedor/privacy-policy", Application.openedURLs);
        Run("MainMenuScript.ToggleDropdownMenu");
        Assert.True(Find("Scene/Canvas/GameMenu/DropdownMenu").activeSelf);
        Run("MainMenuScript.ToggleDropdownMenu");
        Assert.False(Find("Scene/Canvas/GameMenu/DropdownMenu").activeSelf);
    }

    [Fact]
    public void VibrateReachesTheActivity()
    {
        Run("vibrateScr.Vibrate");
        Assert.Contains("Vibrate()", AndroidJavaObject.calls);
    }

    [Fact]
    public void BackKeyClosesTheTopmostLayerThenTogglesTheExitMenu()
    {
        // Four layers are opened, and each back press closes only the topmost one.
        Run("MainMenuScript.ShowSettingsMenu", "MainMenuScript.ShowShopPanel", "MainMenuScript.AskToWatchViedeo", "MainMenuScript.ToggleDropdownMenu");
        Run("back");
        Assert.False(Find("Scene/Canvas/GameMenu/DropdownMenu").activeSelf);
        Assert.True(Find("Scene/Canvas/AskToWatchVideo").activeSelf);
        Run("back");
        Assert.False(Find("Scene/Canvas/AskToWatchVideo").activeSelf);
        // The third back closes the daily reward panel left open by the first launch. Its five
        // gems arrive during the wait (10 + 5 = 15), and the shop beneath stays open.
        Run("back", "wait 2.5");
        Assert.Equal(15, MainMenuScript.totalGems);
        Assert.True(Find("Scene/Canvas/Shop").activeSelf);
        Run("back");
        Assert.False(Find("Scene/Canvas/Shop").activeSelf);
        Assert.True(Find("Scene/Canvas/SettingsMenu").activeSelf);
        Run("back");
        Assert.False(Find("Scene/Canvas/SettingsMenu").activeSelf);
        Assert.False(Find("Scene/Canvas/ExitMenu").activeSelf);
        // With nothing left open, back toggles the exit menu on and off. Quit then requests
        // application exit.
        Run("back");
        Assert.True(Find("Scene/Canvas/ExitMenu").activeSelf);
        Run("back");
        Assert.False(Find("Scene/Canvas/ExitMenu").activeSelf);
        Run("MainMenuScript.Quit");
        Assert.True(Application.quitRequested);
    }
}
