/*
 * Exercises the gem shop, rewarded videos and native ad slots against the test doubles for store,
 * activity and ads. Purchases stay unpaid until ApprovePurchasesForTest. Ad readiness arrives
 * through GameRun commands such as "AdManager.IzAS_statusRewardVideo x" and "nativead", which
 * panels read when they open. Gem totals are checked both in PlayerPrefs and in the menu label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameRun
{
    [Fact]
    public void TheShopShowsStorePricesAndOnlyPaidPurchasesAddGems()
    {
        // Prices come from the store's products after a short wait. With no video ready, the shop
        // shows its ad slot instead of the video button.
        Run("MainMenuScript.ShowShopPanel", "wait 0.2");
        Assert.Equal("$1.99", Get<Text>("Scene/Canvas/Shop/Price1").text);
        Assert.Equal("$9.99", Get<Text>("Scene/Canvas/Shop/Price5").text);
        Assert.False(Find("Scene/Canvas/Shop/ShopVideoButton").activeSelf);
        Assert.True(Find("Scene/Canvas/Shop/ShopAd").activeSelf);

        // Before approval every request is recorded as unpaid. Restore adds nothing, and the
        // bought popup stays hidden.
        Run("PrikazijLocCenu.BuyConsumable_1", "PrikazijLocCenu.BuyConsumable_5", "Purchaser.RestorePurchases");
        Assert.Equal(new[] { "storyd_004_id_1: unpaid", "storyd_004_id_5: unpaid" }, UnityPurchasing.requests);
        Assert.Equal(10, PlayerPrefs.GetInt("gems"));
        Assert.False(Find("Scene/Canvas/GemsBought").activeSelf);

        UnityPurchasing.ApprovePurchasesForTest();
        // Packs 1 to 5 give 25, 45, 80, 125 and 250 gems, so 10 + 525 = 535. Each purchase shows
        // its amount and sends an event carrying the pack number to the activity.
        int[] amounts = { 25, 45, 80, 125, 250 };
        for (int i = 1; i <= 5; i++)
        {
            Run("PrikazijLocCenu.BuyConsumable_" + i);
            Assert.Equal(amounts[i - 1].ToString(), Get<Text>("Scene/Canvas/GemsBought/Window/Amount").text);
            Assert.Contains("callFlurry(IAP***Diamonds" + i + ")", AndroidJavaObject.calls);
        }
        Assert.Equal(535, PlayerPrefs.GetInt("gems"));
        Assert.Equal("535", Get<Text>("Scene/Canvas/MainMenu/Gems").text);

        // The shop checks video readiness when it opens, so it is closed and reopened after the
        // ready signal.
        Run("AdManager.IzAS_statusRewardVideo x", "MainMenuScript.CloseShopPanel", "MainMenuScript.ShowShopPanel", "wait 0.2");
        Assert.True(Find("Scene/Canvas/Shop/ShopVideoButton").activeSelf);
        Assert.False(Find("Scene/Canvas/Shop/ShopAd").activeSelf);
    }

    [Fact]
    public void AWatchedVideoEarnsTwoGemsAndTheStoryShowsItsVideoButtonWhenOneIsReady()
    {
        Run("MainMenuScript.AskToWatchViedeo");
        Assert.True(Find("Scene/Canvas/AskToWatchVideo").activeSelf);
        // ShowVideo closes the question and calls the activity. Without the IzAS_OdgledaoVideo
        // callback, the not-finished popup appears and no gems are given.
        Run("MainMenuScript.ShowVideo", "wait 0.5");
        Assert.False(Find("Scene/Canvas/AskToWatchVideo").activeSelf);
        Assert.Contains("ShowRewardVide0()", AndroidJavaObject.calls);
        Assert.True(Find("Scene/Canvas/VideoNotFinished").activeSelf);
        Assert.Equal(10, MainMenuScript.totalGems);

        // With the callback the finished popup replaces the other one, and 2 gems are added.
        Run("MainMenuScript.ShowVideo", "AdManager.IzAS_OdgledaoVideo x", "wait 0.5");
        Assert.True(Find("Scene/Canvas/VideoFinished").activeSelf);
        Assert.False(Find("Scene/Canvas/VideoNotFinished").activeSelf);
        Assert.Equal(12, PlayerPrefs.GetInt("gems"));
        // The gem animation starts about 0.8 s in and ends at y 900 with its image off. The object
        // itself is turned off a second later.
        Run("wait 0.8");
        Assert.True(Find("Scene/Canvas/AnimatedGem").activeSelf);
        Run("wait 1.1");
        Assert.Equal(900f, Find("Scene/Canvas/AnimatedGem").transform.position.y);
        Assert.False(Get<Image>("Scene/Canvas/AnimatedGem").enabled);
        Run("wait 1");
        Assert.False(Find("Scene/Canvas/AnimatedGem").activeSelf);

        // Closes both popups, opens chapter 1 and waits for play to begin. When a video turns
        // ready mid-story, taps bring up the in-game video button. It fills within a second and
        // hides after 6.5 s more.
        Run("back", "wait 2", "back", "MainMenuScript.ShowChaptersMenu", "ChapterControl.SwapChapters", "ChapterControl.StartChapter 0", "wait 7");
        Image button = Get<Image>("Scene/Canvas/GameMenu/VideoButton");
        Run("AdManager.IzAS_statusRewardVideo x", "tap", "tap");
        Assert.True(button.gameObject.activeSelf);
        Run("wait 1");
        Assert.True(button.fillAmount >= 1f);
        Run("wait 6.5");
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void AdSlotsShowTheNativeAdWhenLoadedElseCrossPromosInTurn()
    {
        // With no native ad, each slot takes the next cross-promo in turn.
        Run("MainMenuScript.ShowSettingsMenu", "MainMenuScript.ShowShopPanel", "wait 0.2");
        Assert.Equal(new[] { "Royal Ball", "Campus Love", "Dream Wedding" },
            new[] { "MainMenu/MainMenuAd", "SettingsMenu/SettingsAd", "Shop/ShopAd" }.Select(a => Get<Text>("Scene/Canvas/" + a + "/Headline").text));
        // Clicking a promo opens its store page through the activity and moves the slot on to the
        // next promo.
        Run("MainMenuScript.CloseShopPanel", "MainMenuScript.CloseSettingsMenu", "NativeADUnit@MainMenuAd.AdOnClick");
        Assert.Contains("OpenStore(com.stories.royalball)", AndroidJavaObject.calls);
        Assert.Equal("Campus Love", Get<Text>("Scene/Canvas/MainMenu/MainMenuAd/Headline").text);

        // "nativead" loads a native ad whose headline and action text sit on either side of "*".
        // The book slots take its image and headline, and the menu slot takes its action.
        Run("nativead Read more*Open", "MainMenuScript.ShowChaptersMenu");
        foreach (string slot in new[] { "ChapterMenu/BookAd1", "ChapterMenu/BookAd2" })
        {
            Assert.Equal("mainImageNativeAd", Get<Image>("Scene/Canvas/" + slot + "/AdImage").sprite.name);
            Assert.Equal("Read more", Get<Text>("Scene/Canvas/" + slot + "/Headline").text);
        }
        Run("MainMenuScript.CloseChaptersMenu");
        Assert.True(Find("Scene/Canvas/MainMenu/MainMenuAd/AdImage").activeSelf);
        Assert.Equal("Open", Get<Text>("Scene/Canvas/MainMenu/MainMenuAd/Action").text);

        // Clicking a native ad hands it to the activity, after which the slot falls back to the
        // promo icon with INSTALL.
        Run("NativeADUnit@MainMenuAd.AdOnClick");
        Assert.Contains("prikaziNativeP()", AndroidJavaObject.calls);
        Assert.True(Find("Scene/Canvas/MainMenu/MainMenuAd/PromoIcon").activeSelf);
        Assert.False(Find("Scene/Canvas/MainMenu/MainMenuAd/AdImage").activeSelf);
        Assert.Equal("INSTALL", Get<Text>("Scene/Canvas/MainMenu/MainMenuAd/Action").text);

        // AdInfo opens the ad help page. The content "*Buy" gives an empty headline and Buy as the
        // action.
        Run("NativeADUnit@MainMenuAd.AdInfo", "NativeADControl.GetNativeAdContent *Buy");
        Assert.Equal("https://support.google.com/adsense/troubleshooter/1631343", Application.openedURLs.Last());
        Run("MainMenuScript.ShowSettingsMenu");
        Assert.Equal(("", "Buy"), (Get<Text>("Scene/Canvas/SettingsMenu/SettingsAd/Headline").text, Get<Text>("Scene/Canvas/SettingsMenu/SettingsAd/Action").text));
    }
}
