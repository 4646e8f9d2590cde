/*
 * Plays ads through a WonderAdPlayer behind the IADCtrler interface. The constructor wires a
 * callback listener to OnVideoAdResult and subscribes to project leave and return events that
 * rename the listener's GameObject, then creates and initialises the player. ShowAd runs onShow
 * first. For a banner it counts requests; for a video it stores the caller's callback and asks the
 * player for a full-screen or reward video. HideAd undoes banner counts. A video result from the
 * listener, or the failure from a throwing player call, reaches the stored callback at most once.
 */
using JetBrains.Annotations;
using UnityEngine;
using BeadSort;
using System;

namespace BeadSort
{

    public class WonderAndroidAdCtrler : IADCtrler
    {
        public const string PACKAGE_NAME = "com.wonder.unionsdk.UnionSdkUtils";

        //====== Public Static =================
        public static string APP_ID = SDKConst.WDU_APP_ID;
        public static string SLOT_ID_BANNER_AD = SDKConst.WDU_SLOT_ID_BANNER_AD;
        public static string SLOT_ID_FULL_SCREEN_VIDEO_AD = SDKConst.WDU_SLOT_ID_FULL_SCREEN_VIDEO_AD;
        public static int INDEX_REWARD_VIDEO_ADS = 0;
        public static string[] SLOT_IDS_OF_REWARD_VIDEO_AD = SDKConst.WDU_SLOT_IDS_OF_REWARD_VIDEO_AD;
        /// <summary>
        /// Each read returns the next reward slot id and moves the shared static index on, wrapping
        /// after the last. For example, with two ids reads give index 0, 1, 0. An empty array
        /// throws on the first read.
        /// </summary>
        public static string SLOT_ID_REWARD_VIDEO_AD
        {
            get
            {
                if (INDEX_REWARD_VIDEO_ADS == SLOT_IDS_OF_REWARD_VIDEO_AD.Length)
                {
                    INDEX_REWARD_VIDEO_ADS = 0;
                }
                return SLOT_IDS_OF_REWARD_VIDEO_AD[INDEX_REWARD_VIDEO_ADS++];
            }
        }

        //====== Private =======================
        private WonderAdPlayer adPlayer;
        private GameObject listenerGo;
        private System.Action<ADResult> onVideoResult;
        private WonderAndroidAdCallBackListener listener;
        private AndroidJavaObject _ajc;
        /// <summary>
        /// Outstanding banner show requests; the player's banner is shown while this is above zero.
        /// </summary>
        private int showBannerCount = 0;

        private void Log(string msg)
        {
            Debug.Log(System.DateTime.Now.ToString() + " [WonderAndroidAdCtrler] - " + msg);
        }

        public WonderAndroidAdCtrler()
        {
            Log("[Ctor]");
            // 监听结果
            listener = CallBackListenerBase<WonderAndroidAdCallBackListener>.Create();
            // Results from the listener go to OnVideoAdResult, which hands them to the one waiting
            // caller.
            listener.onResult = OnVideoAdResult;
            listenerGo = listener.gameObject;

            // 即将退竭广告展示方法的事件
            Listen(true);

            // The player is created last, after the listener and event subscriptions already
            // exist.
            adPlayer = new WonderAdPlayer();
            adPlayer.Init(false);
        }
        void Listen(bool isOn)
        {
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectLeave, OnProjectLeave_ev);
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectReturn, OnProjectReturn_ev);
        }

        private void OnProjectLeave_ev(object e)
        {
            // Leaving adds a suffix so the name differs from GAME_OBJECT_NAME; returning resets
            // the full name.
            listenerGo.name += "_Leaving";
        }

        private void OnProjectReturn_ev(object e)
        {
            listenerGo.name = listener.GAME_OBJECT_NAME;
        }

        //======== 广告 ============
        public void ShowAd(ADType type, string id, System.Action<ADResult> onResult, System.Action onShow)
        {
            if (onShow != null)
            {
                // onShow runs for every type, before the switch and before the player is asked for
                // anything.
                onShow();
            }

            switch (type)
            {
                case ADType.Banner:
                    // Post-increment: only the request that finds the count at zero shows the
                    // banner. For example, two shows give a count of 2, and the banner hides on
                    // the second hide.
                    if (showBannerCount++ == 0)
                    {
                        ShowBannerAd();
                    }
                    break;
                case ADType.VideoSkipable:
                    // The callback is stored before the player call so that a throw inside it can
                    // report failure to this caller.
                    onVideoResult = onResult;
                    ShowFullScrrenVideoAd();
                    break;
                case ADType.Video:
                    onVideoResult = onResult;
                    ShowRewardVideoAd();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Preloading does nothing here, and onResult is not called.
        /// </summary>
        public void PreLoadAd(ADType type, string id, System.Action<ADResult> onResult)
        {
        }

        public void HideAd(ADType type, string id)
        {
            switch (type)
            {
                case ADType.Banner:
                    // Only the hide that brings the count to zero hides the banner; a hide with no
                    // banner shown leaves the count at zero.
                    if (showBannerCount > 0 && --showBannerCount == 0)
                    {
                        HideBannerAd();
                    }
                    break;
                default:
                    break;
            }
        }


        //======== Private =======================

        void ShowBannerAd()
        {
            Log("[ShowBannerAd]");
            try
            {
                // A player exception is logged only. The count has already risen, so a later hide
                // still brings it back to zero.
                adPlayer.ShowBanner();
            }
            catch (Exception ex)
            {
                Log("[ShowBannerAd][error]");
                Debug.LogError(ex);
            }
        }

        void HideBannerAd()
        {
            Log("[HideBannerAd]");
            try
            {
                adPlayer.HideBanner();
            }
            catch (Exception ex)
            {
                Log("[HideBannerAd][error]");
                Debug.LogError(ex);
            }
        }
        void ShowRewardVideoAd()
        {
            Log("[ShowRewardVideoAd]");
            try
            {
                adPlayer.ShowRewardAD(0);
            }
            catch (Exception ex)
            {
                Log("[ShowRewardVideoAd][error]");
                Debug.LogError(ex);
                // The SDK did not start the video, so the waiting caller gets a failure now.
                OnVideoAdResult(new ADResult() { isSuccess = false, failReason = ADFailReason.Error });
            }
        }

        void ShowFullScrrenVideoAd()
        {
            Log("[ShowFullScrrenVideoAd]");
            try
            {
                // A throw here is turned into a failure result below, so the caller is not left
                // waiting.
                adPlayer.ShowFullScreenAD();
            }
            catch (Exception ex)
            {
                Log("[ShowFullScrrenVideoAd][error]");
                Debug.LogError(ex);
                // The SDK did not start the video, so the waiting caller gets a failure now.
                OnVideoAdResult(new ADResult() { isSuccess = false, failReason = ADFailReason.Error });
            }
        }

        public void OnVideoAdResult(ADResult rsl)
        {
            // The final value logged is true when the result arrives with no caller waiting.
            Log("[OnVideoAdResult] " + rsl.isSuccess + ", " + rsl.failReason + ", " + (onVideoResult == null));
            // Cleared before the call, so a repeated SDK result is only logged and the callback
            // may ask for another video.
            var onResult = onVideoResult;
            onVideoResult = null;
            if (onResult != null)
            {
                onResult(rsl);
            }
        }

    }
}
