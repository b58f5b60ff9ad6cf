// Stand-in for Unity's Android bridge and the game's Android activity: calls are printed and recorded, nothing reaches Java.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        /// <summary>
        /// Nothing is released in this stub, whereas Unity's Dispose frees the Java reference.
        /// </summary>
        public void Dispose() { }

        public void Call(string methodName, params object[] args) => StandIn.Activity.Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args) => StandIn.Activity.Call<T>(methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        /// <summary>
        /// Only the current activity resolves in this stub; any other class or field gives default,
        /// whereas Unity would read the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject() : default(T);
    }
}

namespace StandIn
{
    public static class Activity
    {
        public static List<string> Calls = new List<string>();
        public static bool VideoReady = true, Music, BannerShown;
        public static string UnityObject = "AppController";

        internal static T Call<T>(string method, object[] args)
        {
            var call = (method + " " + string.Join(" ", args)).TrimEnd();
            Host.Print("[activity] " + call);
            Calls.Add(call);
            switch (method)
            {
                case "start_music": Music = true; break;
                case "close_unity": Music = false; break;
                case "showBanner": BannerShown = true; break;
                case "hideBanner": BannerShown = false; break;
                case "exit": Application.Quit(); break;
                case "hasVideoAds": return (T)(object)VideoReady;
                case "showVideo":
                    var watched = VideoReady ? "1" : "0";
                    Host.NextFrame(() => GameObject.Find(UnityObject)?.SendMessage("Ads_Method", watched));
                    break;
            }
            return default(T);
        }

        internal static void Reset()
        {
            Calls.Clear();
            VideoReady = true;
            Music = BannerShown = false;
        }
    }
}

// Stand-in for the Yumi mediation ad SDK: it keeps what was loaded and shown and prints each call.
public static class YumiMediationSDK_Unity
{
    public enum YumiMediationBannerPosition { YumiMediationBannerPositionTop, YumiMediationBannerPositionBottom }

    public static string BannerPlacement, BannerSize = "";
    public static YumiMediationBannerPosition BannerPosition;
    public static bool BannerShown, InterstitialReady, VideoReady, DebugCenterShown;
    public static int InterstitialsShown, VideosPlayed, SplashesShown;

    static void Print(string call, params object[] args) => StandIn.Host.Print(("[yumi] " + call + " " + string.Join(" ", args)).TrimEnd());

    public static void initYumiMediationBanner(string placement, string channel, string version, YumiMediationBannerPosition position)
    {
        Print("initYumiMediationBanner", placement, channel, version, position);
        BannerPlacement = placement;
        BannerPosition = position;
    }

    public static void loadAd(bool isSmart)
    {
        Print("loadAd", isSmart);
        BannerSize = "320_50";
        BannerShown = true;
    }

    public static string fetchBannerAdSize()
    {
        Print("fetchBannerAdSize");
        return BannerSize;
    }

    public static void removeBanner()
    {
        Print("removeBanner");
        BannerShown = false;
        BannerSize = "";
    }

    public static void initYumiMediationInterstitial(string placement, string channel, string version)
    {
        Print("initYumiMediationInterstitial", placement, channel, version);
        InterstitialReady = true;
    }

    public static bool isInterstitialReady()
    {
        Print("isInterstitialReady");
        return InterstitialReady;
    }

    public static void present()
    {
        Print("present");
        InterstitialsShown += InterstitialReady ? 1 : 0;
        InterstitialReady = false;
    }

    public static void loadYumiMediationVideo(string placement, string channel, string version)
    {
        Print("loadYumiMediationVideo", placement, channel, version);
        VideoReady = true;
    }

    public static bool isVideoReady()
    {
        Print("isVideoReady");
        return VideoReady;
    }

    public static void playVideo()
    {
        Print("playVideo");
        VideosPlayed += VideoReady ? 1 : 0;
        VideoReady = false;
    }

    public static void showYumiAdsSplash(string placement, string appKey)
    {
        Print("showYumiAdsSplash", placement, appKey);
        SplashesShown++;
    }

    public static void presentYumiMediationDebugCenter(string banner, string interstitial, string video, string native, string channel, string version)
    {
        Print("presentYumiMediationDebugCenter", banner, interstitial, video, native, channel, version);
        DebugCenterShown = true;
    }
}
