// Stand-in for the Android plugin class com.yw.csjsdklib.Unity2Android (CSJ ad SDK bridge); answers to "GameEntry".
using System.Collections.Generic;
using UnityEngine;

namespace Stubs.Android
{
    public static class Unity2Android
    {
        public const string ClassName = "com.yw.csjsdklib.Unity2Android";
        public const string CallbackObject = "GameEntry";

        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        public static bool Initialized;
        public static bool BannerVisible;
        // How the next video ends; back to Complete once used.
        public static VideoOutcome NextVideo = VideoOutcome.Complete;

        static Unity2Android()
        {
            EngineHost.OnReset += () =>
            {
                Calls.Clear();
                Initialized = false;
                BannerVisible = false;
                NextVideo = VideoOutcome.Complete;
            };
        }

        private static VideoOutcome TakeOutcome()
        {
            var o = NextVideo;
            NextVideo = VideoOutcome.Complete;
            return o;
        }

        internal static void Invoke(string className, bool isStatic, string method, object[] args)
        {
            if (isStatic) throw AndroidPlugins.NoSuchMethod(className, isStatic, method);
            string slot = args.Length > 0 ? args[0] + "" : "";
            switch (method)
            {
                case "InitCSJSDK":
                    Initialized = true;
                    break;
                case "ShowBanner":
                    BannerVisible = true;
                    break;
                case "hideBanner":
                    BannerVisible = false;
                    break;
                case "ShowRewardVideoAd":
                    // The bridge has no close callback: a video closed early sends nothing.
                    switch (TakeOutcome())
                    {
                        case VideoOutcome.Complete: Send(slot, "AdSuccessCallBack"); break;
                        case VideoOutcome.Fail: Send(slot, "AdLoadFailCallBack"); break;
                    }
                    break;
                case "ShowFullScrrenVideoAd":
                    if (TakeOutcome() == VideoOutcome.Fail) Send(slot, "AdLoadFailCallBack");
                    else Send(slot, "AdPullFullScreenAdSuccess");
                    break;
                default:
                    throw AndroidPlugins.NoSuchMethod(className, isStatic, method);
            }
            AndroidPlugins.Record(Calls, method, args);
        }

        private static void Send(string arg, string method) => AndroidPlugins.Send(CallbackObject, arg, method);
    }
}
