/*
 * Receives native ad messages by method name and turns them into ADResult callbacks. The success
 * messages invoke onResult with isSuccess true, the load-fail message invokes it with Error, and
 * splash and info messages are only logged.
 */
using System;
using UnityEngine;

public class CSJAndroidAdCallBackListener : CallBackListenerBase<CSJAndroidAdCallBackListener> {

    public Action onShow;
    public Action<ADResult> onResult;

    //这里是 从Java/Kotlin 发送消息 到 C# 的监听方法 使用的游戏对象必须是 GameEntry, 别问我为什么
    public override string GAME_OBJECT_NAME { get { return "GameEntry"; } }

    /*激励广告失败*/
    private void OnAdFail(ADFailReason failReason) {
        Log("[OnAdFail] " + failReason);
        // The call is null-conditional, so a message that arrives with no subscriber is logged and
        // then dropped.
        onResult?.Invoke(new ADResult() { isSuccess = false, failReason = failReason });
    }

    /*激励广告成功*/
    private void OnAdSuccess() {
        Log("[OnAdSuccess]");
        onResult?.Invoke(new ADResult() { isSuccess = true });
    }

    //激励广告加载成功回调
    public void AdSuccessCallBack(string arg) {
        // The string argument is only logged, never parsed, here and in every handler below.
        Log("[AdSuccessCallBack]" + arg);
        OnAdSuccess();
    }
    //激励广告加载失败回调
    public void AdLoadFailCallBack(string arg) {
        Log("[AdLoadFailCallBack]" + arg);
        OnAdFail(ADFailReason.Error);
    }
    //全屏广告拉取成功回调
    public void AdPullFullScreenAdSuccess(string arg) {
        Log("[AdPullFullScreenAdSuccess]" + arg);
        OnAdSuccess();
    }
    //激励广告拉取成功回调
    public void PullRewardAdSuccess(string arg) {
        Log("[PullRewardAdSuccess]" + arg);
        OnAdSuccess();
    }
    //开屏广告展示回调
    public void SplashAdShow(string arg) {
        Log("[SplashAdShow]" + arg);
    }
    //开屏广告关闭回调
    public void SplashAdClose(string arg) {
        Log("[SplashAdClose]" + arg);
    }

    //信息流广告展示回调
    public void InfoAdShow(string arg) {
        Log("[InfoAdShow]" + arg);
    }
}
