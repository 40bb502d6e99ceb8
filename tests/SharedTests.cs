/*
 * Tests the back-button quit popup, the policy button, the ad, rate, feedback and analytics
 * helpers, and the in-app purchase object. They drive these through the test host's frames, clock
 * and key presses, then check the recorded calls, opened URLs and shop answers. The constructor
 * clears static state first, and the Quit and Store helpers build the objects each test needs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Ads = ConsoliPELDERIXUtills;
using Iap = PELDERIXInAppPurchases;

public class SharedTests : EngineTest
{
    /// <summary>
    /// Records each purchase callback in call order, "+sku" on success and "-sku" on failure, so a
    /// test can compare the whole sequence.
    /// </summary>
    class Shop : MonoBehaviour, IGSSInAppPurchases
    {
        public List<string> answers = new List<string>();
        public void PurchaseSuccessful(string sku) { answers.Add("+" + sku); }
        public void PurchaseFailed(string sku) { answers.Add("-" + sku); }
    }

    public SharedTests()
    {
        // Every static field, private ones included, is set to null so a value left by one test
        // cannot carry into the next.
        foreach (var t in new[] { typeof(QuitApp), typeof(Iap) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(null, null);
    }

    static QuitApp Quit()
    {
        var quit = Make<QuitApp>();
        quit.ExitPopup = new GameObject("Popup");
        quit.ExitPopup.SetActive(false);
        // One frame lets the object start up before any key is pressed.
        Host.Frame();
        return quit;
    }

    /// <summary>
    /// Advances the clock by the given seconds, presses Escape, then runs a frame so the press is
    /// handled.
    /// </summary>
    static void Back(float after)
    {
        Host.Run(after);
        Host.Press(KeyCode.Escape);
        Host.Frame();
    }

    [Fact]
    public void J29_DoubleBackOpensQuitPopupThatSurvivesLoads()
    {
        var quit = Quit();
        Back(0f);
        Assert.False(quit.ExitPopup.activeSelf);
        // Two presses with no time between them open the popup, set timeScale to 0 and request
        // interstitial 1.
        Back(0f);
        Assert.True(quit.ExitPopup.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "ShowInterstitial(1)" }, ConsoliAds.Instance.calls);
        quit.ExitNo();
        Assert.False(quit.ExitPopup.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        quit.ExitYes();
        Assert.True(Application.quitRequested);
        quit.ChangeToGamePlay();
        Host.Frame();
        Assert.Equal("GamePlay", Application.loadedLevelName);
        var other = Make<QuitApp>();
        Host.Frame();
        // A destroyed Unity object compares as false, so the first QuitApp survives the scene load
        // and the second is removed.
        Assert.True(quit);
        Assert.False(other);
    }

    [Fact]
    public void BackPressesCountOnlyWithinThreeTenthsOfASecond()
    {
        var quit = Quit();
        Back(0f);
        // The press 0.4 s after the first is outside the 0.3 s window, so no popup opens; the next
        // press comes 0.2 s later, inside the window, and opens it.
        Back(0.4f);
        Assert.False(quit.ExitPopup.activeSelf);
        Back(0.2f);
        Assert.True(quit.ExitPopup.activeSelf);
    }

    [Fact]
    public void J30_PolicyButtonOpensPage()
    {
        Make<PolicyBtnScript>().BtnClicked();
        Assert.Equal(new[] { "http://studio.example/privacy.html" }, Application.openedURLs);
    }

    [Fact]
    public void J31_AdsRateFeedbackAndAnalytics()
    {
        Ads.showAd(2);
        Ads.showBanner();
        Ads.hideBanner();
        Ads.showExitAd();
        Ads.showRewardedVideo();
        // The first rewarded-video call has no video and shows the toast instead; once this flag
        // is set, the second call reaches ShowRewardedVideo(4).
        ConsoliAds.Instance.rewardedVideoAvailable = true;
        Ads.showRewardedVideo();
        Ads.openRateApp();
        Ads.sendFeedbackEmail();
        Ads.logScreen("Shop");
        Assert.Equal(new[] { "ShowInterstitial(2)", "ShowBanner(0)", "HideBanner()", "ShowInterstitial(0)", "ShowRewardedVideo(4)" }, ConsoliAds.Instance.calls);
        Assert.Equal(new[] { "com.pelderix.consoligssutils.Utills.showExitDialog()", "com.pelderix.consoligssutils.Utills.showToast(No Video is Availble, Please Try Later.)" }, AndroidJavaClass.calls);
        Assert.Equal(new[] { "market://details?id=com.example.game", "mailto:support@example.com?subject=Issues%20With%3a%20Game%20Platform%3a%20Android&body=Please%20Type%20Your%20Feedback%20Below" }, Application.openedURLs);
        Assert.Equal(new[] { "Shop" }, GameAnalyticsSDK.GameAnalytics.events);
    }

    [Fact]
    public void RemovedAdsStopInterstitialsAndBanner()
    {
        // After removeAds the prefs flag is 1, and the recorded calls hold no interstitial, only
        // hideAllAds and HideBanner, plus a single Android call.
        Ads.removeAds();
        Ads.showAd(2);
        Ads.showBanner();
        Ads.showExitAd();
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        Assert.Equal(new[] { "hideAllAds()", "HideBanner()" }, ConsoliAds.Instance.calls);
        Assert.Single(AndroidJavaClass.calls);
    }

    static Shop Store()
    {
        var iap = Make<PELDERIXInAppPurchases>();
        iap.SKUS = new List<SKU> { new SKU { ID = "coins" }, new SKU { ID = "noads", productType = ProductType.NonConsumable } };
        return Make<Shop>();
    }

    [Fact]
    public void J32_StoreStartsOnceAndAnswersUnpaid()
    {
        var shop = Store();
        // Two Store calls still give one initialization and one surviving purchase object.
        Host.Frame();
        Store();
        Host.Frame();
        Assert.Equal(1, UnityPurchasing.Initializations);
        Assert.Single(Object.FindObjectsOfType<PELDERIXInAppPurchases>());
        // "noads" fails because the store does not pay yet, and the unknown "gems" gets no answer
        // at all.
        Iap.PurchaseItem("noads", shop);
        Iap.PurchaseItem("gems", shop);
        Assert.Equal(new[] { "-noads" }, shop.answers);
    }

    [Fact]
    public void PurchasesNeedReadyStoreAndPaymentRestoreOnlyOnApple()
    {
        var shop = Store();
        // This request comes before any frame has passed and gets no answer; only the one after
        // the frame and StorePays succeeds.
        Iap.PurchaseItem("coins", shop);
        Host.Frame();
        UnityPurchasing.StorePays = true;
        Iap.PurchaseItem("coins", shop);
        Assert.Equal(new[] { "+coins" }, shop.answers);
        // Of three restores, only the IPhonePlayer and OSXPlayer calls count, giving 2.
        Iap.restorePurchases(shop);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Iap.restorePurchases(shop);
        Application.platform = RuntimePlatform.OSXPlayer;
        Iap.restorePurchases(shop);
        Assert.Equal(2, UnityPurchasing.Restorations);
    }
}
