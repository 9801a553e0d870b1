using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameRun
{
    [Fact]
    public void FirstLaunchGivesTenGemsThatALaterLaunchReads()
    {
        Assert.Equal("10", Get<Text>("Scene/Canvas/MainMenu/Gems").text);
        Assert.Equal(10, PlayerPrefs.GetInt("gems"));
        Assert.Equal("mainMenuAudio", Get<AudioSource>("Scene/AudioManager/Music").clip.name);
        Assert.Contains("Eclipse_Reklame()", AndroidJavaObject.calls);
        Assert.True(Find("Scene/Canvas/DailyReward").activeSelf);
        Assert.Equal("INSTALL", Get<Text>("Scene/Canvas/MainMenu/MainMenuAd/Action").text);

        PlayerPrefs.SetInt("gems", 33);
        Relaunch();
        Assert.Equal("33", Get<Text>("Scene/Canvas/MainMenu/Gems").text);
    }
}
