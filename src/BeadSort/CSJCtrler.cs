/*
 * Plays ads through an Android Java object reached over Unity's AndroidJavaObject bridge, behind
 * the IADCtrler interface. The constructor creates a callback listener whose onResult goes to
 * OnVideoAdResult. It then subscribes to the project leave and return events, which rename the
 * listener's GameObject, and finally creates the Java object and starts the SDK. ShowAd runs
 * onShow first. For a banner it counts the request; for a video it stores the caller's result
 * callback and asks Java for the video. HideAd undoes banner counts. A video result, whether it
 * comes from the listener or from a failed Java call, reaches the stored callback at most once.
 */
using JetBrains.Annotations;
using UnityEngine;
using BeadSort;
using System;

namespace BeadSort
{
    public class CSJCtrler : IADCtrler
    {
        public const string PACKAGE_NAME = "com.yw.csjsdklib.Unity2Android";

        //====== Public Static =================
        public static string APP_ID = SDKConst.CSJ_APP_ID;
        public static string SLOT_ID_BANNER_AD = SDKConst.CSJ_SLOT_ID_BANNER_AD;
        public static string SLOT_ID_FULL_SCREEN_VIDEO_AD = SDKConst.CSJ_SLOT_ID_FULL_SCREEN_VIDEO_AD;
        public static int INDEX_REWARD_VIDEO_ADS = 0;
        public static string[] SLOT_IDS_OF_REWARD_VIDEO_AD = SDKConst.CSJ_SLOT_IDS_OF_REWARD_VIDEO_AD;
        /// <summary>
        /// Each read returns the next reward slot id and advances the shared static index, wrapping
        /// at the end. For example, with three ids successive reads use indexes 0, 1, 2, 0. An
        /// empty array resets to 0 and then throws IndexOutOfRangeException on the read.
        /// </summary>
        public static string SLOT_ID_REWARD_VIDEO_AD
        {
            get
            {
                // The reset comes before the read, so an index left at Length after the last id
                // wraps to the first.
                if (INDEX_REWARD_VIDEO_ADS == SLOT_IDS_OF_REWARD_VIDEO_AD.Length)
                {
                    INDEX_REWARD_VIDEO_ADS = 0;
                }
                return SLOT_IDS_OF_REWARD_VIDEO_AD[INDEX_REWARD_VIDEO_ADS++];
            }
        }

        //====== Private =======================
        private GameObject listenerGo;
        /// <summary>
        /// Holds one pending video caller; a second video request replaces the first callback
        /// before any result arrives.
        /// </summary>
        private System.Action<ADResult> onVideoResult;
        private CSJAndroidAdCallBackListener listener;
        private AndroidJavaObject _ajc;
        /// <summary>
        /// Number of banner show requests not yet matched by a hide; the banner is visible while it
        /// is above zero.
        /// </summary>
        private int showBannerCount = 0;


        private void Log(string msg)
        {
            Debug.Log(System.DateTime.Now.ToString() + " [CSJCtrler] - " + msg);
        }

        public CSJCtrler()
        {
            Log("[Ctor]");
            // 监听结果
            listener = CallBackListenerBase<CSJAndroidAdCallBackListener>.Create();
            listener.onResult = OnVideoAdResult;
            listenerGo = listener.gameObject;

            // 即将退竭广告展示方法的事件
            Listen(true);

            // If Init throws, _ajc stays null. Later Java calls then throw NullReferenceException
            // inside their own try blocks and are logged.
            Init();
        }

        void Listen(bool isOn)
        {
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectLeave, OnProjectLeave_ev);
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectReturn, OnProjectReturn_ev);
        }

        private void OnProjectLeave_ev(object e)
        {
            // While the project is away the listener's name no longer equals GAME_OBJECT_NAME. A
            // return restores the whole name, even after several leaves have each added the
            // suffix.
            listenerGo.name += "_Leaving";
        }

        private void OnProjectReturn_ev(object e)
        {
            listenerGo.name = listener.GAME_OBJECT_NAME;
        }


        //======== 广告 ============
        public void ShowAd(ADType type, string id, System.Action<ADResult> onResult, System.Action onShow)
        {
            // onShow runs before the switch, so it also runs for types the switch ignores and
            // before any Java call can fail.
            if (onShow != null)
            {
                onShow();
            }
            switch (type)
            {
                case ADType.Banner:
                    // Post-increment: only the first request shows the banner. For example, count
                    // 0 shows and becomes 1, a second request makes it 2 without a call, and two
                    // hides are then needed to hide it.
                    if (showBannerCount++ == 0)
                    {
                        ShowBannerAd();
                    }
                    break;
                case ADType.VideoSkipable:
                    // Stored before the call so that a synchronous failure in
                    // ShowFullScrrenVideoAd reports to this caller.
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
        /// Preloading has no effect here, and onResult is not called.
        /// </summary>
        public void PreLoadAd(ADType type, string id, System.Action<ADResult> onResult)
        {
        }

        public void HideAd(ADType type, string id)
        {
            switch (type)
            {
                case ADType.Banner:
                    // Only the hide that brings the count from 1 to 0 hides the banner. Extra
                    // hides leave the count at zero.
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
        void Init()
        {
            Log("[Init]");
            try
            {
                _ajc = new AndroidJavaObject(PACKAGE_NAME);
                // The second argument is a fixed literal. Any exception, including failure to
                // create the Java object, is logged and not rethrown.
                _ajc.Call("InitCSJSDK", new object[2] { APP_ID, "APP_NAME" });
            }
            catch (Exception ex)
            {
                Log("[Init][error]");
                Debug.LogError(ex);
            }
        }

        void ShowBannerAd()
        {
            Log("[ShowBannerAd]");
            try
            {
                _ajc.Call("ShowBanner", new object[4] { SLOT_ID_BANNER_AD, 120, -1, 30 });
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
                _ajc.Call("hideBanner");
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
                // Reading SLOT_ID_REWARD_VIDEO_AD here advances the rotation even when the Java
                // call then fails.
                _ajc.Call("ShowRewardVideoAd", new object[1] { SLOT_ID_REWARD_VIDEO_AD });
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
                _ajc.Call("ShowFullScrrenVideoAd", new object[1] { SLOT_ID_FULL_SCREEN_VIDEO_AD });
            }
            catch (Exception ex)
            {
                Log("[ShowFullScrrenVideoAd][error]");
                Debug.LogError(ex);
                // The SDK did not start the video, so the waiting caller gets a failure now.
                OnVideoAdResult(new ADResult() { isSuccess = false, failReason = ADFailReason.Error });
            }
        }

        void OnVideoAdResult(ADResult rsl)
        {
            // The last value logged is true when no caller was waiting for this result.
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
