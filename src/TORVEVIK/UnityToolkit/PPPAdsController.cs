/*
 * Forwards ad requests to Java methods on the current Android activity, which is found once and
 * reused. Every call is skipped when disableAds is set, and a rewarded request reports failure
 * through the failed callback right away when no video is ready.
 */
using System;
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// Ads go through the game's Android activity. It answers a rewarded video later by sending
    /// Ads_Method to AppController, which pays the reward: `rewarded` is never called here.
    /// </summary>
    public class PPPAdsController : UniqueInstance<PPPAdsController>
    {
        public bool disableAds;
        private AndroidJavaObject activity;

        private AndroidJavaObject Activity
        {
            get
            {
                // Looked up only on first use through UnityPlayer.currentActivity and kept
                // afterwards.
                if (activity == null)
                {
                    activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                }
                return activity;
            }
        }

        public bool IsRewaredVideoReady()
        {
            // With disableAds set the check stops before touching the activity, so no Java call is
            // made.
            return !disableAds && Activity.Call<bool>("hasVideoAds");
        }

        public void DoActionWithRewardedAd(Action rewarded, Action failed)
        {
            // failed runs synchronously, before this method returns; with a ready video neither
            // callback runs here.
            if (IsRewaredVideoReady())
            {
                Activity.Call("showVideo");
            }
            else
            {
                failed();
            }
        }

        public void DoActionWithAd(Action done)
        {
            // done runs right after the request, without waiting for the interstitial to close,
            // and also runs when ads are disabled.
            CallUnlessDisabled("showInters");
            done();
        }

        public void ShowBanner()
        {
            CallUnlessDisabled("showBanner");
        }

        public void HideBanner()
        {
            CallUnlessDisabled("hideBanner");
        }

        private void CallUnlessDisabled(string method)
        {
            if (!disableAds)
            {
                Activity.Call(method);
            }
        }
    }
}
