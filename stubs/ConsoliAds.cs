// Stand-in for the ConsoliAds ad SDK. No ad network: each call is recorded and logged, and no
// rewarded video is available unless the host says so.
using System.Collections.Generic;
using UnityEngine;

public class ConsoliAds
{
    static ConsoliAds instance;

    public static ConsoliAds Instance { get { return instance ?? (instance = new ConsoliAds()); } }

    public readonly List<string> calls = new List<string>();
    public bool rewardedVideoAvailable;
    public string rateUsURL = "market://details?id=com.example.game";
    public string supportEmail = "support@example.com";

    void Record(string call)
    {
        calls.Add(call);
        Debug.Log("ConsoliAds." + call);
    }

    public void ShowInterstitial(int sceneIndex) { Record("ShowInterstitial(" + sceneIndex + ")"); }
    public void ShowBanner(int sceneIndex) { Record("ShowBanner(" + sceneIndex + ")"); }
    public void HideBanner() { Record("HideBanner()"); }
    public void hideAllAds() { Record("hideAllAds()"); }
    public bool IsRewardedVideoAvailable(int sceneIndex) { return rewardedVideoAvailable; }
    public void ShowRewardedVideo(int sceneIndex) { Record("ShowRewardedVideo(" + sceneIndex + ")"); }
    public string RateUsURL() { return rateUsURL; }
    public string SupportEmail() { return supportEmail; }

    internal static void Reset() { instance = null; }
}
