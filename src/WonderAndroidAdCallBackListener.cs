/*
 * Turns ad SDK callbacks into two delegates: onShow fires when an interstitial or splash is
 * displayed, and onResult receives outcomes. Its GameObject name is the same one WonderAdPlayer
 * creates. A finished reward video, a closed interstitial and a rendered feed count as success.
 * Closing a reward video reports NotCpl, and the other failures report Error.
 */
using UnityEngine;
using System;

public class WonderAndroidAdCallBackListener : CallBackListenerBase<WonderAndroidAdCallBackListener> {
    public Action onShow;
    public Action<ADResult> onResult;
	public override string GAME_OBJECT_NAME {
		get {
			return "unionSdkCallback";
		}
	}
    void OnAdFail(ADFailReason failReason) {
        
		Log ("[OnAdFail] "+failReason);
        // With no subscriber, the result is only logged and then dropped.
        if(onResult!=null) onResult(new ADResult(){ isSuccess=false,failReason = failReason});
	}
	void OnAdSuccess() {
		Log ("[OnAdSuccess]");
        if (onResult != null) onResult(new ADResult() { isSuccess = true});
	}

    private void onRewardVideoComplete()
    {
        Log("[onRewardVideoComplete]");
        OnAdSuccess();
    }
    void onRewardVideoClose()
    {
        Log("[onRewardVideoClose]");
        OnAdFail(ADFailReason.NotCpl);
    }
    void onRewardVideoFail()
    {
        Log("[onRewardVideoFail]");
        this.OnAdFail(ADFailReason.Error);
    }
    void onInterstitialShow()
    {
        Log("[onInterstitialShow]");
        if (onShow != null) onShow();
    }
    void onInterstitialClose()
    {
        Log("[onInterstitialClose]");
        // Closing an interstitial counts as success, whether or not onInterstitialShow fired.
        this.OnAdSuccess();
    }
    void onInterstitialShowFail()
    {
        Log("[onInterstitialShowFail]");
        OnAdFail(ADFailReason.Error);
    }
    void onFeedRenderSuccess()
    {
        Log("[onFeedRenderSuccess]");
        OnAdSuccess();
    }
    void onFeedRenderFail()
    {
        Log("[onFeedRenderFail]");
        OnAdFail(ADFailReason.Error);
    }
    void onSplashShow()
    {
        Log("[onSplashShow]");
        if (onShow != null) onShow();
    }
    void onSplashClose()
    {
        // Only logs; no delegate fires when the splash closes.
        Log("[onSplashClose]");
    }
}
