/*
 * Connects the game to an Android ad SDK through static calls on a Java helper object. Its nested
 * component receives callbacks, by method name, on the GameObject that Init sets up. Init must run
 * first: it finds or creates that GameObject, attaches the callback component, creates the Java
 * object and can show a splash. The show and hide methods forward straight to Java. The callbacks
 * report results to the platform ad controller.
 */
using UnityEngine;

public class WonderAdPlayer : IADPlayer {
    AndroidJavaObject _ajc ;
    public void CheckRewardAD () {}

    public class UnionSdkAdCallback : MonoBehaviour
    {
        void onRequestPermissionsFail()
        {

        }

        void onRewardVideoComplete()
        {
            // The `as` cast gives null unless PlatformTools.adc is a WonderAndroidAdCtrler, so
            // that controller must be installed before callbacks arrive.
            var adc = PlatformTools.adc as BeadSort.WonderAndroidAdCtrler;
            adc.OnVideoAdResult(new ADResult()
            {
                isSuccess = true,
            });
        }
        void onRewardVideoClose()
        {

        }
        void onRewardVideoFail()
        {
            var adc = PlatformTools.adc as BeadSort.WonderAndroidAdCtrler;
            adc.OnVideoAdResult(new ADResult()
            {
                isSuccess = false,
            });
        }
        /// <summary>
        /// An interstitial being shown is reported as a successful result, the same as a completed
        /// reward video.
        /// </summary>
        void onInterstitialShow()
        {
            var adc = PlatformTools.adc as BeadSort.WonderAndroidAdCtrler;
            adc.OnVideoAdResult(new ADResult()
            {
                isSuccess = true,
            });
        }
        void onInterstitialClose()
        {
        }
        void onFeedRenderSuccess()
        {
        }
        void onFeedRenderFail()
        {
        }
        void onSplashShow()
        {
        }
        void onSplashClose()
        {

        }
        void onUnionSdkInitSuccess()
        {

        }

    }
    public void HideBanner () {
        _ajc.CallStatic("removeBanner", new object[0]);
    }

    public void Init (bool showSplash) {

        var gameobject =  GameObject.Find("unionSdkCallback");
        if(gameobject == null)
        {
            gameobject = new GameObject();
            gameobject.name = "unionSdkCallback";
 
            
            // Keeps the callback target alive across scene loads so that later callbacks still
            // find it by name.
            GameObject.DontDestroyOnLoad(gameobject);
        }
        
        // This runs even when the object already existed, so each call to Init adds another
        // callback component.
        gameobject.AddComponent<UnionSdkAdCallback>();

        // Every show and hide method calls through _ajc, so they need Init to have run first.
        _ajc = new AndroidJavaObject("com.wonder.unionsdk.UnionSdkUtils",new object[0]);

        if(showSplash)
        {
            ShowSplash();
        }
    }

    public void LoadBanner () {}
    public void LoadFullScreenAD () {}

    public bool LoadRewardAD () {
        // Reports the reward ad as ready without asking the SDK.
        return true;
    }

    public void ShowBanner () {
        _ajc.CallStatic("showBanner", new object[0]);
    }

    public void ShowFullScreenAD () {
        _ajc.CallStatic("showInterstitial",new object[0]);
    }

    public void ShowRewardAD (int id) {
        // The id is not passed to the Java side.
        _ajc.CallStatic("showRewardVideo",new object[0]);
    }
    public void ShowSplash()
    {
        _ajc.CallStatic("showSplash", new object[0]);
    }
}
