/*
 * Static entry point for ads, purchases and vibration, each forwarded to a controller installed at
 * startup. Ad calls forward with a null-conditional, so they do nothing until InitAD has run.
 * Vibrate calls check only isVibrate and then call vc directly, so InitVibrate must run before
 * isVibrate becomes true. A purchase looks up an IAPInfo by the IAPType's name in a table that
 * InitIAP builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlatformTools {
    public enum IAPType {
        GoldS,
        GoldM,
        GoldL,
        NoAds,
        ExpX3,
        OpeningBuff,
        UnlockAllBoat,
        SuperGift,
    }

    public static IADCtrler adc;
    private static IIAPCtrler iapc;
    /// <summary>
    /// Keyed by IAPType name and filled only by InitIAP.
    /// </summary>
    private static Dictionary<string, IAPInfo> iapInfos;
    private static IVibrateCtrler vc;
    /// <summary>
    /// Gate for every vibrate call below; FrameworkFacade's vibrate value-change handler sets it.
    /// </summary>
    public static bool isVibrate;

    public static void InitAD(IADCtrler adc) {
        PlatformTools.adc = adc;
    }
    /// <summary>
    /// 预加载广告，不一定有用
    /// </summary>
    public static void PreLoadAd(ADType type, string slot, Action<ADResult> onResult) {
        adc?.PreLoadAd(type, slot, onResult);
    }
    /// <summary>
    /// 显示广告
    /// </summary>
    public static void ShowAd(ADType type, string slot, Action<ADResult> onResult, Action onShow) {
        adc?.ShowAd(type, slot, onResult, onShow);
    }
    /// <summary>
    /// 显示banner广告
    /// </summary>
    public static void ShowBannerAd(string slot = "", Action onShow = null) {
        // Banners report no result, so onResult is passed as null.
        adc?.ShowAd(ADType.Banner, slot, null, onShow);
    }
    /// <summary>
    /// 显示视频广告，不可跳过
    /// </summary>
    public static void ShowVideoAd(Action<ADResult> onResult, Action onShow = null) {
        // Without a slot, an empty slot string is passed to the controller.
        adc?.ShowAd(ADType.Video, "", onResult, onShow);
    }
    public static void ShowVideoAd(string slot, Action<ADResult> onResult, Action onShow = null) {
        adc?.ShowAd(ADType.Video, slot, onResult, onShow);
    }
    /// <summary>
    /// 显示视频广告，可以跳过
    /// </summary>
    public static void ShowVideoSkipableAd(Action<ADResult> onResult, Action onShow = null) {
        adc?.ShowAd(ADType.VideoSkipable, "", onResult, onShow);
    }
    public static void ShowVideoSkipableAd(string slot, Action<ADResult> onResult, Action onShow = null) {
        adc?.ShowAd(ADType.VideoSkipable, slot, onResult, onShow);
    }
    /// <summary>
    /// A call with just a slot and a callback binds here instead of to the overload above, because
    /// this one needs no default filled in; onShow is then null. A call with no arguments also
    /// lands here.
    /// </summary>
    public static void ShowVideoSkipableAd(string slot = "", Action<ADResult> onResult = null) {
        adc?.ShowAd(ADType.VideoSkipable, slot, onResult, null);
    }

    /// <summary>
    /// 主动隐藏广告，Video和VideoSkipable只在打击广告中去回调结果，不需要主动隐藏
    /// </summary>
    public static void HideAd(ADType type, string slot) {
        adc?.HideAd(type, slot);
    }
    public static void HideBannerAd(string slot = "") {
        adc?.HideAd(ADType.Banner, slot);
    }
    public static void HideVideoAd(string slot = "") {
        adc?.HideAd(ADType.Video, slot);
    }
    public static void HideVideoSkipableAd(string slot = "") {
        adc?.HideAd(ADType.VideoSkipable, slot);
    }

    public static void InitIAP(UIMgr ui) {
        iapInfos = new Dictionary<string, IAPInfo>();
        // Keys come from concatenating with "", e.g. "GoldS"; only three of the eight IAPType
        // members get entries.
        iapInfos[IAPType.GoldS + ""] = new IAPInfo("", "少量金币" );
        iapInfos[IAPType.GoldM + ""] = new IAPInfo("", "中量金币" );
        iapInfos[IAPType.GoldL + ""] = new IAPInfo("", "大量金币" );

        iapc = new FakeIAPCtrler(iapInfos, ui);
    }
    public static void BuyProduct(IAPType type, Action<IAPResult> onResult) {
        IAPInfo info;
        // InitIAP must run first, since iapInfos is null until then. A type with no entry returns
        // without ever calling onResult.
        if(!iapInfos.TryGetValue(type + "", out info)) {
            return;
        }
        iapc?.BuyProduct(info.id, onResult);
    }

    public static void InitVibrate(IVibrateCtrler vc) {
        PlatformTools.vc = vc;
    }
    public static void VibrateLong() {
        if(isVibrate)
            vc.VibrateLong();
    }
    public static void VibrateShortLight() {
        if(isVibrate)
            vc.VibrateShortLight();
    }
    public static void VibrateShortHeavy() {
        if(isVibrate)
            vc.VibrateShortHeavy();
    }
    public static void Vibrate() {
        if(isVibrate)
            vc.Vibrate();
    }
    public static void VibrateLongIG() {
        if(isVibrate)
            vc.VibrateLongIG();
    }
    public static void VibrateShortLightIG() {
        if(isVibrate)
            vc.VibrateShortLightIG();
    }
    public static void VibrateShortHeavyIG() {
        if(isVibrate)
            vc.VibrateShortHeavyIG();
    }
    public static void VibrateIG() {
        if(isVibrate)
            vc.VibrateIG();
    }
}
