/*
 * Drives the daily reward panel with GameRun helpers and checks two things: what a launch shows
 * for a given saved state, and what collecting adds. The saved state is two PlayerPrefs values:
 * the weekday name of the last collection and the streak index. The panel reads them at startup,
 * so every change to them must be followed by a relaunch.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests : GameRun
{
    /// <summary>
    /// Returns the weekday name, such as "Monday", of the day that many days back. The game stores
    /// lastCollect in this same form.
    /// </summary>
    static string DaysAgo(int days) { return DateTime.Now.AddDays(-days).DayOfWeek.ToString(); }

    void RelaunchAfter(string lastCollect, int currentReward)
    {
        PlayerPrefs.SetString("lastCollect", lastCollect);
        PlayerPrefs.SetInt("currentReward", currentReward);
        Relaunch();
    }

    [Fact]
    public void CollectingAddsTheDaysRewardOnceAndTheSameDayShowsNoPanel()
    {
        // On a fresh launch day 0 is open and offers five gems, and day 1 is still locked.
        Assert.Equal("x5", Get<Text>("Scene/Canvas/DailyReward/Reward").text);
        Assert.False(Find("Scene/Canvas/DailyReward/Day0/Lock").activeSelf);
        Assert.True(Find("Scene/Canvas/DailyReward/Day1/Lock").activeSelf);

        // Collecting twice adds the reward only once: the 10 first-launch gems plus 5 give 15.
        Run("DailyChallangeScript.CollectReward", "DailyChallangeScript.CollectReward");
        Assert.Equal("15", Get<Text>("Scene/Canvas/MainMenu/Gems").text);
        Assert.Equal(DaysAgo(0), PlayerPrefs.GetString("lastCollect"));
        Assert.True(Find("Scene/Canvas/DailyGemEffect").activeSelf);
        Assert.True(Get<Animator>("Scene/Canvas/DailyReward/Day0").enabled);
        Run("wait 2");
        Assert.True(MainMenuScript.Instance.dailyRewardPanel == null);

        // A relaunch on the same weekday opens no panel, so back goes straight to the exit menu.
        Relaunch();
        Assert.True(MainMenuScript.Instance.dailyRewardPanel == null);
        Run("back");
        Assert.Equal(15, MainMenuScript.totalGems);
        Assert.True(Find("Scene/Canvas/ExitMenu").activeSelf);
    }

    [Fact]
    public void TheStreakGoesOnAfterYesterdayAndStartsOverAfterAMissedDay()
    {
        // Yesterday with index 3 keeps the streak going. Day 3 offers 20, day 2 is checked, day 3
        // is open with an unfilled check, and day 4 is locked. Collecting gives 10 + 20 = 30 and
        // moves the index to 4.
        RelaunchAfter(DaysAgo(1), 3);
        Assert.Equal("x20", Get<Text>("Scene/Canvas/DailyReward/Reward").text);
        Assert.True(Find("Scene/Canvas/DailyReward/Day2/Check").activeSelf);
        Assert.False(Find("Scene/Canvas/DailyReward/Day3/Check").activeSelf);
        Assert.Equal(0f, Get<Image>("Scene/Canvas/DailyReward/Day3/Check").fillAmount);
        Assert.False(Find("Scene/Canvas/DailyReward/Day3/Lock").activeSelf);
        Assert.True(Find("Scene/Canvas/DailyReward/Day4/Lock").activeSelf);
        Run("DailyChallangeScript.CollectReward");
        Assert.Equal(30, PlayerPrefs.GetInt("gems"));
        Assert.Equal(4, PlayerPrefs.GetInt("currentReward"));

        // A gap of two days resets the offer to the first day's x5, even with index 3 saved.
        RelaunchAfter(DaysAgo(2), 3);
        Assert.Equal("x5", Get<Text>("Scene/Canvas/DailyReward/Reward").text);
        Assert.True(Find("Scene/Canvas/DailyReward/Day1/Lock").activeSelf);

        // Index 7 after yesterday wraps back to the first day's reward.
        RelaunchAfter(DaysAgo(1), 7);
        Assert.Equal("x5", Get<Text>("Scene/Canvas/DailyReward/Reward").text);
    }
}
