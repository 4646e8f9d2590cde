// Stand-in for the Android plugin class com.wonder.unionsdk.UnionSdkUtils (Wonder union ad SDK); answers to "unionSdkCallback".
using System.Collections.Generic;
using UnityEngine;

namespace Stubs.Android
{
    public static class UnionSdkUtils
    {
        public const string ClassName = "com.wonder.unionsdk.UnionSdkUtils";
        public const string CallbackObject = "unionSdkCallback";

        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        public static bool BannerVisible;
        // How the next reward or interstitial video ends; back to Complete once used.
        public static VideoOutcome NextVideo = VideoOutcome.Complete;

        static UnionSdkUtils()
        {
            EngineHost.OnReset += () =>
            {
                Calls.Clear();
                BannerVisible = false;
                NextVideo = VideoOutcome.Complete;
            };
        }

        private static VideoOutcome TakeOutcome()
        {
            var o = NextVideo;
            NextVideo = VideoOutcome.Complete;
            // A video the SDK cannot start throws back into the caller, as a Java exception does.
            if (o == VideoOutcome.Throw) throw new System.Exception("java.lang.IllegalStateException: video not ready");
            return o;
        }

        private static void Send(params string[] methods) => AndroidPlugins.Send(CallbackObject, "", methods);

        internal static void Invoke(string className, bool isStatic, string method, object[] args)
        {
            if (!isStatic) throw AndroidPlugins.NoSuchMethod(className, isStatic, method);
            switch (method)
            {
                case "showBanner":
                    BannerVisible = true;
                    break;
                case "removeBanner":
                    BannerVisible = false;
                    break;
                case "UMEvent":
                    break;
                case "showSplash":
                    Send("onSplashShow", "onSplashClose");
                    break;
                case "showRewardVideo":
                    switch (TakeOutcome())
                    {
                        case VideoOutcome.Complete: Send("onRewardVideoComplete", "onRewardVideoClose"); break;
                        case VideoOutcome.Fail: Send("onRewardVideoFail"); break;
                        case VideoOutcome.CloseEarly: Send("onRewardVideoClose"); break;
                    }
                    break;
                case "showInterstitial":
                    // An interstitial can be skipped, so closing early ends it like a full view.
                    if (TakeOutcome() == VideoOutcome.Fail) Send("onInterstitialShowFail");
                    else Send("onInterstitialShow", "onInterstitialClose");
                    break;
                default:
                    throw AndroidPlugins.NoSuchMethod(className, isStatic, method);
            }
            AndroidPlugins.Record(Calls, method, args);
        }
    }
}
