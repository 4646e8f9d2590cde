/*
 * Two IADCtrler implementations that show no real ads. EmptyADCtrler calls onShow and then reports
 * success at once. FakeADCtrler imitates ads with UI panels: a notify dialog for unskippable
 * video, a choose dialog for skippable video whose two buttons report success or NotCpl failure,
 * and toasts for banners and hides. In FakeADCtrler, onShow runs as soon as the dialog is opened,
 * before any result.
 */
using System;
using UnityEngine;

/// <summary>
/// For test
/// </summary>
class EmptyADCtrler : IADCtrler
{
    /// <summary>
    /// One result object is shared by every callback.
    /// </summary>
    ADResult success = new ADResult {
        isSuccess = true,
        failReason = ADFailReason.None
    };

    public void PreLoadAd(ADType type, string slot, Action<ADResult> onResult) {

    }

    public void ShowAd(ADType type, string slot, Action<ADResult> onResult, Action onShow) {
        if(onShow != null) onShow();
        if(onResult != null) onResult(success);
    }

    public void HideAd(ADType type, string slot) {

    }
}

class FakeADCtrler : IADCtrler
{
    private UIMgr ui;
    /// <summary>
    /// Nesting count of banner shows, so the toast appears only on the first show and on the
    /// matching last hide.
    /// </summary>
    private int showBannerCount;

    private ADResult success = new ADResult {
        isSuccess = true,
        failReason = ADFailReason.None
    };
    private ADResult fail = new ADResult {
        isSuccess = false,
        failReason = ADFailReason.NotCpl
    };

    public FakeADCtrler(UIMgr ui) {
        this.ui = ui;
    }

    public void PreLoadAd(ADType type, string slot, Action<ADResult> onResult) { }

    public void ShowAd(ADType type, string slot, Action<ADResult> onResult, Action onShow) {
        switch(type) {
            case ADType.Banner: {
                // Post-increment: only the change from 0 to 1 shows the toast; later shows just
                // raise the count.
                if(showBannerCount++ == 0) {
                    ui.ShowToase("显示Banner广告", 1.0f);
                }
            } break;
            case ADType.Video: {
                ui.ShowNotify("不可跳过广告", "广告时间", "观看完毕", () => {
                    // The result arrives only when the dialog button is tapped.
                    onResult?.Invoke(success);
                });
            } break;
            case ADType.VideoSkipable: {
                ui.ShowChoose("可跳过的广告", "广告时间", () => {
                    onResult?.Invoke(success);
                }, "完整观看", "提前关闭", () => {
                    onResult?.Invoke(fail);
                });
            } break;
        }
        if(onShow != null) onShow();
    }

    public void HideAd(ADType type, string slot) {
        switch(type) {
            case ADType.Banner: {
                // Post-decrement: the toast appears only when the count drops from 1 to 0.
                if(showBannerCount-- == 1) {
                    ui.ShowToase("隐藏Banner广告", 1.0f);
                }
            } break;
            case ADType.Video: {
                ui.ShowToase("隐藏视频广告", 1.0f);
            } break;
            case ADType.VideoSkipable: {
                ui.ShowToase("隐藏插屏广告", 1.0f);
            } break;
        }
    }
}
