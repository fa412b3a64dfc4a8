// Stand-in for the mobile ads SDK: nothing is fetched or shown; once the SDK is set up for an app, a rewarded ad reports at once that it was watched and an interstitial that it was closed.
using System;
using UnityEngine;

namespace Ads
{
    public static class MobileAds
    {
        internal static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
        }

        /// <summary>An ad unit serves only once the SDK is set up; otherwise it fails to load.</summary>
        internal static bool Serve(string kind, string adUnitId)
        {
            Debug.Log(appId == null ? "Ads: " + kind + " " + adUnitId + " failed to load: not initialised" : "Ads: " + kind + " " + adUnitId + " of " + appId + " shown");
            return appId != null;
        }
    }

    public class RewardedAd
    {
        readonly string adUnitId;

        public RewardedAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void Show(Action onRewarded)
        {
            if (MobileAds.Serve("rewarded ad", adUnitId))
                onRewarded();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void Show()
        {
            if (MobileAds.Serve("interstitial", adUnitId))
                Debug.Log("Ads: interstitial " + adUnitId + " closed");
        }
    }
}
