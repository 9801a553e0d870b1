/*
 * Plays chapters of the shipped English story through the chapter menu and GameRun commands. It
 * checks passages, dialogue typing, choices, scene changes, the change room, the chapter end and
 * timed chapters. Starting a chapter clones its chapter object as enChapter1(Clone) or
 * enChapter2(Clone), and GoHome removes it after a 1.5 s transition. Progress lives in
 * PlayerPrefs: lastPlayedPassage0 decides between a fresh start and the continue panel.
 * chapterUnlocked1, chapterUnlockTime1 and chapterBought1 decide whether chapter 2 opens, shows a
 * timer or stays locked. The helpers write these keys before a start because the menu reads them
 * when a chapter is chosen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : GameRun
{
    /// <summary>The menu's Play button.</summary>
    static void ShowChapterMenu()
    {
        // SwapChapters loads the chapter set for the current language. CheckUnlockedChapters then
        // refreshes locks and timers before any chapter is picked.
        Run("MainMenuScript.ShowChaptersMenu", "ChapterControl.SwapChapters", "MainMenuScript.CheckUnlockedChapters");
    }

    static void StartChapter(int id)
    {
        ShowChapterMenu();
        Run("ChapterControl.StartChapter " + id);
    }

    /// <summary>Opens chapter 1 at a saved passage through the continue panel.</summary>
    static void ContinueAt(string passage)
    {
        // A saved passage makes a chapter 1 start show the continue-or-start-over panel.
        // Continuing then takes 1.5 s to reach the game screen.
        PlayerPrefs.SetString("lastPlayedPassage0", passage);
        StartChapter(0);
        Assert.True(Find("Scene/Canvas/ContinueOrStartOver").activeSelf);
        Run("ChapterControl.ContinueChapter", "wait 1.5");
    }

    /// <summary>
    /// Under the cloned chapter, only the passage currently shown is active.
    /// </summary>
    static bool Shown(string passage) { return Find("enChapter1(Clone)/" + passage).activeSelf; }

    static void UnlockChapter2(DateTime at)
    {
        PlayerPrefs.SetInt("chapterUnlocked1", 1);
        // The time is stored as a DateTime.ToBinary value in text. A past time means the wait is
        // over; a future one is the time still left.
        PlayerPrefs.SetString("chapterUnlockTime1", at.ToBinary().ToString());
    }

    [Fact]
    public void AChapterStartsOverOrContinuesFromItsSavedPassage()
    {
        StartChapter(0);
        // With nothing saved the chapter starts at Start, and the game menu appears only after the
        // 1.5 s opening.
        Assert.Equal("Start", ChapterScript.currentPassage.name);
        Assert.False(Find("Scene/Canvas/GameMenu").activeSelf);
        Run("wait 1.5");
        Assert.True(Find("Scene/Canvas/GameMenu").activeSelf);
        Assert.False(Find("Scene/Canvas/ChapterMenu").activeSelf);

        Run("MainMenuScript.GoHome", "wait 1.5");
        Assert.True(GameObject.Find("enChapter1(Clone)") == null);
        ContinueAt("Walk");
        Assert.True(Find("Scene/Canvas/GameMenu").activeSelf);
        Assert.False(Find("Scene/Canvas/ContinueOrStartOver").activeSelf);
        // Continuing at Walk triggers its scene change, so within 3 s the school background is set
        // and the next passage is shown.
        Run("wait 3");
        Assert.Equal("WAYSCHOOL", Get<SpriteRenderer>("Scene/Background").sprite.name);
        Assert.True(Shown("Tommy"));

        // Starting again with a saved passage shows the panel. StartOverChapter goes to Start and
        // saves it at once.
        Run("MainMenuScript.GoHome", "wait 1.5", "ChapterControl.StartChapter 0", "ChapterControl.StartOverChapter");
        Assert.Equal("Start", ChapterScript.currentPassage.name);
        Assert.Equal("Start", PlayerPrefs.GetString("lastPlayedPassage0"));

        // After a language switch, SwapChapters replaces the chapter list with the Arabic one.
        Run("MainMenuScript.GoHome", "TextManager.SetLanguage local_ar", "ChapterControl.SwapChapters");
        Assert.Equal("arChapter1", ChapterControl.Instance.importedChapters.chapters[0].name);
    }

    [Fact]
    public void DialogueTypesWhileTheSpeakerTalksAndTapsShowThenMoveOn()
    {
        StartChapter(0);
        Run("wait 3");
        Assert.True(Shown("Morning"));
        Text content = Get<Text>("enChapter1(Clone)/Morning/Content");
        // One character is typed every 0.03 s, and the typed part is always a prefix of the full
        // line.
        int typed = content.text.Length;
        Run("wait 0.03");
        Assert.Equal(typed + 1, content.text.Length);
        Assert.StartsWith(content.text, "Good morning, Lily! Today is our first day at the new school.");
        Animator inna = Get<Animator>("Scene/Background/Inna");
        // While typing, the speaker's animator shows the mood with talking on, and the camera
        // centres on the speaker at x -3.
        Assert.Equal(("HAPPY", true), (inna.state, inna.bools["isTalking"]));
        Assert.Equal(-3f, Camera.main.transform.position.x);

        // A tap while the shop is open is ignored, and typing goes on by two more characters. With
        // the shop closed, a tap completes the line, switches the speaker to the idle form of the
        // mood with talking off, and plays the text click.
        Run("MainMenuScript.ShowShopPanel", "tap");
        Assert.Equal(typed + 3, content.text.Length);
        Run("MainMenuScript.CloseShopPanel", "tap");
        Assert.Equal("Good morning, Lily! Today is our first day at the new school.", content.text);
        Assert.Equal(("IDDLEHAPPY", false), (inna.state, inna.bools["isTalking"]));
        Assert.Equal("textClickSound", Get<AudioSource>("Scene/AudioManager/Effects").lastOneShot.name);
        // A tap on a finished line moves to the next passage, here the speaker at x 3, which the
        // camera reaches within 0.2 s.
        Run("tap");
        Assert.False(Shown("Morning"));
        Assert.True(Shown("Phone"));
        Assert.Equal("Lily", Get<Text>("enChapter1(Clone)/Phone/Name").text);
        Assert.Equal("SAD", Get<Animator>("Scene/Background/Lily").state);
        Run("wait 0.2");
        Assert.Equal(3f, Camera.main.transform.position.x);

        // A passage shown again, as a link back to it would, types its line afresh.
        Find("enChapter1(Clone)/Phone").SetActive(false);
        Find("enChapter1(Clone)/Morning").SetActive(true);
        Run("wait 3");
        Assert.Equal("Good morning, Lily! Today is our first day at the new school.", content.text);
    }

    [Fact]
    public void ChoicesLeadToTheirPassagesAndAPricedOneIsPaidOnce()
    {
        ContinueAt("Choice");
        // Option labels come from the choice passage's links, in link order.
        Assert.Equal(new[] { "Help", "Walk" }, new[] { "Option0", "Option1" }.Select(o => Get<Text>("enChapter1(Clone)/Choice/Options/" + o + "/Text").text));
        Assert.True(Find("enChapter1(Clone)/Choice/Options").activeSelf);
        Run("PassagScript.SelectOption0");
        Assert.True(Shown("Help"));

        Run("MainMenuScript.GoHome", "wait 1.5");
        ContinueAt("Shop");
        // A priced option shows its gem price. With 10 gems, selecting it opens the shop and stays
        // on the same passage without charging.
        Assert.Equal("12", Get<Text>("enChapter1(Clone)/Shop/Options/Option1/PriceTag/Price").text);
        Run("PassagScript.SelectOption1");
        Assert.True(Find("Scene/Canvas/Shop").activeSelf);
        Assert.True(Shown("Shop"));
        Assert.Equal(10, MainMenuScript.totalGems);

        // The daily reward raises the total to 15, so paying 12 leaves 3 and the story moves on to
        // Room.
        Run("MainMenuScript.CloseShopPanel", "DailyChallangeScript.CollectReward", "PassagScript.SelectOption1");
        Assert.Equal(3, PlayerPrefs.GetInt("gems"));
        Assert.True(Shown("Room"));

        Run("GameControl.ContinueStory", "MainMenuScript.GoHome", "wait 1.5");
        ContinueAt("Shop");
        // Once paid, the price tag is gone and the label is the only child left; selecting again
        // costs nothing.
        Assert.Equal(1, Find("enChapter1(Clone)/Shop/Options/Option1").transform.childCount);
        Run("PassagScript.SelectOption1");
        Assert.True(Shown("Room"));
        Assert.Equal(3, MainMenuScript.totalGems);
    }

    [Fact]
    public void SceneChangesPlaceCharactersChangeBackgroundMusicAndClothesAndRing()
    {
        StartChapter(0);
        Transform inna = Find("Scene/Background/Inna").transform, lily = Find("Scene/Background/Lily").transform;
        // The characters start mirrored and facing each other: the left one has x scale -1, the
        // right one 1.
        Assert.Equal((-3f, -1f, 3f, 1f), (inna.position.x, inna.localScale.x, lily.position.x, lily.localScale.x));
        Assert.Equal("LogoDemoStart", Get<Animator>("Scene/Canvas/Splash").state);
        Assert.Equal("Start", PlayerPrefs.GetString("lastPlayedPassage0"));
        // The opening splash plays while Start is saved. After 1.5 s one more Eclipse_Reklame()
        // call is made, and START's scene items set the background and music.
        int ads = AndroidJavaObject.calls.Count(c => c == "Eclipse_Reklame()");
        Run("wait 1.5");
        Assert.Equal(ads + 1, AndroidJavaObject.calls.Count(c => c == "Eclipse_Reklame()"));
        Assert.Equal("IHOUSE", Get<SpriteRenderer>("Scene/Background").sprite.name);
        Assert.Equal("innaHouseSound", Get<AudioSource>("Scene/AudioManager/Music").clip.name);
        Assert.False(Shown("Morning"));
        // The first dialogue passage follows 1.5 s later, once the splash is gone.
        Run("wait 1.5");
        Assert.True(Shown("Morning"));
        Assert.False(Find("Scene/Canvas/Splash").activeSelf);

        Run("MainMenuScript.GoHome", "wait 1.5");
        // The Ring passage plays ringing on the ringing source. Two taps finish the line and leave
        // the passage, which stops it.
        ContinueAt("Ring");
        AudioSource ringing = Get<AudioSource>("Scene/AudioManager/Ringing");
        Assert.Equal(("ringingSound", true), (ringing.clip.name, ringing.isPlaying));
        Run("tap", "tap");
        Assert.False(ringing.isPlaying);

        Run("MainMenuScript.GoHome", "wait 1.5");
        // Chapter 2, unlocked a minute ago, opens without any timer panel.
        UnlockChapter2(DateTime.Now.AddMinutes(-1));
        StartChapter(1);
        Run("wait 3");
        // Its opening dresses the characters for the ball and switches the music.
        Assert.Equal("InnaBallBody", Get<SpriteRenderer>("Scene/Background/Inna/Body").sprite.name);
        Assert.True(Find("Scene/Background/Lily/Mask").activeSelf);
        Assert.Equal("partySound", Get<AudioSource>("Scene/AudioManager/Music").clip.name);
        Run("tap", "tap");
        // The knocking and outgoing tags each load their clip into the ringing source.
        Assert.Equal(("knockingSound", true), (ringing.clip.name, ringing.isPlaying));
        Run("tap", "tap", "tap", "tap", "PassagScript.SelectOption1");
        Assert.Equal("outgoingSound", ringing.clip.name);
        Run("tap", "tap");
        Assert.False(ringing.isPlaying);
        // The default-clothes change restores the default bodies and takes off the mask.
        Assert.Equal("LilyDefaultBody", Get<SpriteRenderer>("Scene/Background/Lily/Body").sprite.name);
        Assert.Equal("Outfit0Body", Get<SpriteRenderer>("Scene/Background/Inna/Body").sprite.name);
        Assert.False(Find("Scene/Background/Inna/Mask").activeSelf);
        Run("wait 3");
        // The next scene change moves to the room background, where the second character is
        // hidden.
        Assert.Equal("IROOM", Get<SpriteRenderer>("Scene/Background").sprite.name);
        Assert.False(Find("Scene/Background/Lily").activeSelf);
    }

    [Fact]
    public void TheChangeRoomDressesTheMainCharacterAndTheStoryGoesOn()
    {
        // The Room passage opens the change room, which brings its own music.
        ContinueAt("Room");
        AudioSource music = Get<AudioSource>("Scene/AudioManager/Music");
        Assert.True(Find("Scene/ChangeRoom").activeSelf);
        Assert.Equal("changeroomBgMusic", music.clip.name);
        // Swipes step through items on the active tab, and SwapItemTabs switches tabs. A swipe on
        // a hidden tab makes Run report an error.
        Run("swipe HairSwap 200 200", "GameControl.SwapItemTabs 1", "swipe OutfitSwap 100 300", "GameControl.SwapItemTabs 2", "swipe LipsSwap 300 100");
        Assert.Equal("TabActive", Get<Image>("Scene/ChangeRoom/LipsTabButton").sprite.name);
        Assert.False(Find("Scene/ChangeRoom/HairTab").activeSelf);
        Assert.Contains("error", Run("swipe HairSwap 100 300"));
        Run("GameControl.ChangeEyes 1");
        // The preview shows the chosen hair, outfit, lips and eyes, and each change plays a click.
        Assert.True(Find("Scene/ChangeRoom/Preview/Hair1").activeSelf);
        Assert.Equal("Outfit2Body", Get<SpriteRenderer>("Scene/ChangeRoom/Preview/Body").sprite.name);
        Assert.True(Find("Scene/ChangeRoom/Preview/Lips0").activeSelf);
        Assert.Equal("Eye1R", Get<SpriteRenderer>("Scene/ChangeRoom/Preview/EyeL").sprite.name);
        Assert.Equal("clickSound", Get<AudioSource>("Scene/AudioManager/Effects").lastOneShot.name);

        // ContinueStory closes the room and brings back the menu music. It saves the chosen items
        // to PlayerPrefs, dresses the main character with them and moves on to Walk.
        Run("GameControl.ContinueStory");
        Assert.False(Find("Scene/ChangeRoom").activeSelf);
        Assert.Equal("mainMenuAudio", music.clip.name);
        Assert.Equal((1, 2, 0, 1), (PlayerPrefs.GetInt("lastUsedHair"), PlayerPrefs.GetInt("lastUsedOutfit"), PlayerPrefs.GetInt("lastUsedLips"), PlayerPrefs.GetInt("lastUsedEyes")));
        Assert.True(Find("Scene/Background/Inna/Hair1").activeSelf);
        Assert.Equal("Outfit2Body", Get<SpriteRenderer>("Scene/Background/Inna/Body").sprite.name);
        Assert.Equal("Eye1R", Get<SpriteRenderer>("Scene/Background/Inna/EyeL").sprite.name);
        Assert.Equal("Walk", ChapterScript.currentPassage.name);

        // With the change room closed, these calls leave the preview as it was.
        Run("GameControl.ChangeHair 0", "GameControl.ChangeOutfit 1", "GameControl.EquipDefaultClothes");
        Assert.True(Find("Scene/ChangeRoom/Preview/Hair1").activeSelf);
        Assert.Equal("Outfit2Body", Get<SpriteRenderer>("Scene/ChangeRoom/Preview/Body").sprite.name);
    }

    [Fact]
    public void TheChapterEndRewardsOnceUnlocksTheNextWithATimerAndGoesHome()
    {
        // Four taps from Bell reach the chapter end. It adds 2 gems, resets the saved passage,
        // returns to the chapter menu and starts chapter 2's timer at just under five hours.
        ContinueAt("Bell");
        Run("tap", "tap", "tap", "tap");
        Assert.Equal(12, PlayerPrefs.GetInt("gems"));
        Assert.Equal("Start", PlayerPrefs.GetString("lastPlayedPassage0"));
        Assert.True(Find("Scene/Canvas/ChapterMenu").activeSelf);
        Assert.False(Find("Scene/Canvas/GameMenu").activeSelf);
        Assert.True(GameObject.Find("enChapter1(Clone)") == null);
        Assert.True(Find("Scene/Canvas/ChapterMenu/Chapter2/Timer").activeSelf);
        Assert.StartsWith("04:59:", Get<Text>("Scene/Canvas/ChapterMenu/Chapter2/Timer/Time").text);
        // The chapter-done popup comes 1.5 s later, and the book turns to page 1 a second after
        // that.
        Run("wait 1.5");
        Assert.True(Find("Scene/Canvas/ChapterDone").activeSelf);
        Run("wait 1");
        Assert.Equal(1, AutoFlip.Instance.page);

        // Ending the chapter a second time gives no gems and shows no popup.
        ContinueAt("Bell");
        Run("tap", "tap", "tap", "tap", "wait 2");
        Assert.Equal(12, MainMenuScript.totalGems);
        Assert.False(Find("Scene/Canvas/ChapterDone").activeSelf);
    }

    [Fact]
    public void ATimedChapterIsBoughtWithGemsOrOpensWhenItsTimerHasPassed()
    {
        // An unlock time three hours ahead shows the timer panel priced at 20 gems. The chapter
        // button stays clickable so that the panel can be reached.
        UnlockChapter2(DateTime.Now.AddHours(3));
        StartChapter(1);
        Assert.True(Find("Scene/Canvas/TimerPanel").activeSelf);
        Assert.Equal("20", Get<Text>("Scene/Canvas/TimerPanel/Price").text);
        Assert.StartsWith("02:59:", Get<Text>("Scene/Canvas/TimerPanel/Time").text);
        Assert.True(Get<Button>("Scene/Canvas/ChapterMenu/Chapter2").interactable);

        // Buying with only 10 gems sends the player to the shop and does not open the chapter.
        Run("MainMenuScript.BuyChapter");
        Assert.False(Find("Scene/Canvas/TimerPanel").activeSelf);
        Assert.True(Find("Scene/Canvas/Shop").activeSelf);
        Assert.True(GameObject.Find("enChapter2(Clone)") == null);

        // The daily reward (5), Facebook (2), Instagram (2) and a video (2) bring the total to 21.
        // Buying for 20 leaves 1, marks the chapter bought and opens it.
        Run("MainMenuScript.CloseShopPanel", "DailyChallangeScript.CollectReward", "MainMenuScript.OpenFacebook", "MainMenuScript.OpenInstagram",
            "MainMenuScript.ShowVideo", "AdManager.IzAS_OdgledaoVideo x", "wait 1",
            "ChapterControl.StartChapter 1", "MainMenuScript.BuyChapter");
        Assert.Equal(1, PlayerPrefs.GetInt("gems"));
        Assert.Equal(1, PlayerPrefs.GetInt("chapterBought1"));
        Assert.NotNull(GameObject.Find("enChapter2(Clone)"));

        // After a relaunch, a timer that has passed opens the chapter even when it was not bought,
        // and the menu hides the timer.
        UnlockChapter2(DateTime.Now.AddSeconds(-1));
        PlayerPrefs.SetInt("chapterBought1", 0);
        Relaunch();
        StartChapter(1);
        Assert.False(Find("Scene/Canvas/ChapterMenu/Chapter2/Timer").activeSelf);
        Assert.False(Find("Scene/Canvas/TimerPanel").activeSelf);
        Assert.NotNull(GameObject.Find("enChapter2(Clone)"));

        Relaunch();
        // The unlock time is a wall-clock DateTime, so a real sleep lets it pass. The game wait
        // then lets the menu update before the start.
        UnlockChapter2(DateTime.Now.AddSeconds(1));
        ShowChapterMenu();
        Assert.True(Find("Scene/Canvas/ChapterMenu/Chapter2/Timer").activeSelf);
        System.Threading.Thread.Sleep(1100);
        Run("wait 1", "ChapterControl.StartChapter 1");
        Assert.False(Find("Scene/Canvas/TimerPanel").activeSelf);
        Assert.NotNull(GameObject.Find("enChapter2(Clone)"));

        // Clearing the unlock flag makes the chapter button unclickable and shows its lock.
        PlayerPrefs.SetInt("chapterUnlocked1", 0);
        Run("MainMenuScript.CheckUnlockedChapters");
        Assert.False(Get<Button>("Scene/Canvas/ChapterMenu/Chapter2").interactable);
        Assert.True(Find("Scene/Canvas/ChapterMenu/Chapter2/Lock").activeSelf);
    }
}
