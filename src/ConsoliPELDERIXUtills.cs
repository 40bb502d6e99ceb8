using System;
using UnityEngine;

#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif
using GameAnalyticsSDK;

public class ConsoliPELDERIXUtills
{
    static string fullClassName = "com.pelderix.consoligssutils.Utills";
    static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";

    #region Exit Ad for Poly 2

    /// <summary>
    /// Shows the ad on application exit. This function will start an activity from background and will show an ad before the user exits the application.
    /// This function also shows an interstitial ad after.
    /// </summary>
    public static void showExitAd()
    {
		

        AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
        if (jc != null)
            jc.CallStatic("showExitDialog");

        if (areAdsRemoved() == false)
        {
            ConsoliAds.Instance.ShowInterstitial(0);
        }
        else
        {
            Debug.Log("Ads Are Removed. No Ads will be Shown.");
        }
    }

    #endregion

    #region Ad Removal / Restore

    /// <summary>
    /// Removes ads when IAP is succesful.
    /// </summary>
    public static void removeAds()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
        ConsoliAds.Instance.hideAllAds();
        ConsoliAds.Instance.HideBanner();
    }

    /// <summary>
    /// Checks if the ads are removed when IAP is succesful.
    /// </summary>
    static bool areAdsRemoved()
    {
        int removeAds = PlayerPrefs.GetInt("RemoveAds", 0);

        if (removeAds == 1)
            return true;

        return false;
    }

    #endregion

    /// <summary>
    /// Shows an Interstitial Ad Base On Index.
    /// </summary>
    public static void showAd(int index)
    {
        if (areAdsRemoved() == false)
        {
            ConsoliAds.Instance.ShowInterstitial(index);
        }
        else
        {
            Debug.Log("Ads Are Removed. No Ads will be Shown.");
        }
    }

    /// <summary>
    /// Shows Banner Ad.
    /// </summary>
    public static void showBanner()
    {
        if (areAdsRemoved() == false)
        {
            ConsoliAds.Instance.ShowBanner(0);
        }
        else
        {
            Debug.Log("Ads Are Removed. Banner Ad will be Shown.");
        }
    }

    /// <summary>
    /// Hides Banner Ad.
    /// </summary>
    public static void hideBanner()
    {
        Debug.Log("Hiding Banner in Utils.");
        ConsoliAds.Instance.HideBanner();
    }

    /// <summary>
    /// Shows reward based video, this is cross platform ad, it will Reach Maximum Ad Network.
    /// If any ustrictions from any ad network is applied, then it may not open.
    /// </summary>
    public static void showRewardedVideo()
    {
        if (ConsoliAds.Instance.IsRewardedVideoAvailable(4))
        {
            ConsoliAds.Instance.ShowRewardedVideo(4);
        }
        else
        {
            AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
            if (jc != null)
                jc.CallStatic("showToast", "No Video is Availble, Please Try Later.");
        }
    }

    /// <summary>
    /// Opens the Rate URL provided by the ad library.
    /// </summary>
    public static void openRateApp()
    {
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }

    /// <summary>
    /// Sends the feedback email to the address specified.
    /// </summary>
    public static void sendFeedbackEmail()
    {
        string subject = "Please Type Your Feedback Below";
        string body = MyEscapeURL("Issues With: " + Application.productName + " Platform: " + Application.platform);
        subject = MyEscapeURL(subject);
        Application.OpenURL("mailto:" + ConsoliAds.Instance.SupportEmail() + "?subject=" + body + "&body=" + subject);
    }

    /// <summary>
    /// Used internal by the function above, Utility function for sendFeedback().
    /// </summary>
    static public string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }


    public static void logScreen(string screenName)
    {
        try
        {
            try
            {
                GameAnalytics.NewDesignEvent(screenName, 1f);
            }
            catch (Exception)
            {
            }
            Debug.Log("GAMEANALYTICS Loged");
            try
            {
#if UNITY_ANALYTICS
				Analytics.CustomEvent(screenName);
#endif
            }
            catch (Exception)
            {
            }
            Debug.Log("UNITYANALYTICS Loged");
        }
        catch (Exception ey)
        {
            Debug.Log("Error While Loging Screen::" + ey);
        }
    }
}
