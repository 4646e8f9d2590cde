/*
 * Shows video ads through one request flow and forwards banner calls to PlatformTools with the
 * slot as a string. A video request makes a Context with a new id, emits OnVideoCall, starts a
 * timeout and blocks input, then emits OnVideoCheck and asks PlatformTools to show the ad.
 * Whichever comes first, the end callback or the timeout, unblocks input, stores the result, emits
 * OnVideoRsl, runs the success or failure branch and disposes the context.
 */
using System;

public class AdCtrler {

    public enum Event {
        OnVideoCall,
        OnVideoCheck,
        OnVideoShow,
        OnVideoRsl,
    }

    #region VAD

    /// <summary>
    /// Per-request state that is also the payload of every Event emission. Dispose clears both
    /// timers, so neither OnCheck nor OnTimeOut can fire after the request ends.
    /// </summary>
    public class Context {
        public Action onSuccess;
        public string notCplMsg;
        public int id;
        public ADType type;
        public AdSlot slot;
        public ADResult rsl;

        public int delayTimer;
        public int timeoutTimer;

        public bool isMute;

        public void Dispose() {
            Timer.ClearTimeOut(delayTimer);
            Timer.ClearTimeOut(timeoutTimer);
        }
    }
    private VAD_FS vadfs;
    private VAD_RW vadrw;

    #region VAD_FS

    private class VAD_FS : VADHandler {

        protected override ADType adType => ADType.VideoSkipable;

        public VAD_FS(IFrameworkFacade ff) : base(ff) { }

        public void Show(AdSlot slot) {
            Show(null, slot);
        }

        public void Show(Action onSuccess, AdSlot slot) {

            PreCall(onSuccess, slot);
            OnCall();
            OnCheck();
        }
    
        /// <summary>
        /// Skippable videos treat every failure as success. onSuccess still runs and no failure
        /// toast is shown.
        /// </summary>
        protected override void OnShowEnd_Fail(ADFailReason reason) {
            base.OnShowEnd_Success();
        }
    }
    #endregion
    #region VAD_RW

    private class VAD_RW : VADHandler {

        protected override ADType adType => ADType.Video;

        public VAD_RW(IFrameworkFacade ff) : base(ff) {
        }

        public void Show(Action onSuccess, string toaseMsg, string notCplMsg, AdSlot slot) {

            PreCall(onSuccess, slot);
            ctx.notCplMsg = notCplMsg;
            OnCall();

            // With a toast, the check is deferred by one Timer unit. The deferral is kept in
            // delayTimer so DisposeCtx can cancel it. The timeout started in OnCall already counts
            // during this delay.
            if (string.IsNullOrEmpty(toaseMsg)) {
                OnCheck();
            }
            else {
                ff.ui.ShowToase(toaseMsg, 1);
                ctx.delayTimer = Timer.SetTimeOut(OnCheck, 1);
            }
        }
    }

    #endregion

    private abstract class VADHandler {

        protected const float TIME_OUT = 45;
        /// <summary>
        /// This counter is static, so both handler subclasses share it. A newer request from either
        /// handler makes the other's pending result stale.
        /// </summary>
        protected static int lastAdId;

        protected IFrameworkFacade ff;
        protected AdCtrler.Context ctx;
        protected abstract ADType adType { get; }

        public VADHandler(IFrameworkFacade ff) {
            this.ff = ff;
        }

        protected void PreCall(Action onSuccess, AdSlot slot) {
            DisposeCtx();
            ctx = new AdCtrler.Context() { type = adType, onSuccess = onSuccess, id = ++lastAdId, slot = slot };
        }

        protected void OnCall() {
            ff.ec.Emit(AdCtrler.Event.OnVideoCall, ctx);
            ctx.timeoutTimer = Timer.SetTimeOut(OnTimeOut, TIME_OUT);
            ff.ui.SetInputBlock(true);
        }

        protected void OnCheck() {
            ff.ec.Emit(AdCtrler.Event.OnVideoCheck, ctx);
            PlatformTools.ShowAd(adType, ctx.slot + "", OnShowEnd, OnShow);
        }

        protected void OnShow() {
            ff.ec.Emit(AdCtrler.Event.OnVideoShow, ctx);
            ff.audio.tempMute = ctx.isMute = true;
        }

        protected void OnShowEnd(ADResult rsl) {
            // A callback that arrives after the timeout has already ended the request finds ctx
            // null and returns here.
            if (ctx == null) {
                return;
            }
            // Audio is restored before the id check, so even a dropped result unmutes.
            if (ctx.isMute) {
                ff.audio.tempMute = false;
            }
            // Example: a skippable video gets id 2, then a reward video gets id 3. When the
            // skippable callback arrives, 2 != 3, so only its context is disposed and input stays
            // blocked for the reward video.
            if (ctx.id != lastAdId) {
                DisposeCtx();
                return;
            }

            ff.ui.SetInputBlock(false);
            ctx.rsl = rsl;
            ff.ec.Emit(AdCtrler.Event.OnVideoRsl, ctx);

            if (rsl.isSuccess) {
                OnShowEnd_Success();
            }
            else {
                OnShowEnd_Fail(rsl.failReason);
            }

            // The context is disposed last, because the success and failure branches still read
            // ctx.
            DisposeCtx();
        }

        protected virtual void OnShowEnd_Success() {
            ctx.onSuccess?.Invoke();
        }

        protected virtual void OnShowEnd_Fail(ADFailReason reason) {
            if (reason == ADFailReason.NotCpl && !string.IsNullOrEmpty(ctx.notCplMsg)) {
                ff.ui.ShowToase(ctx.notCplMsg, 1);
            }
            else {
                ff.ui.ShowToase("不能获取视频，稍后再试", 1);
            }
        }
        protected void OnTimeOut() {
            // A timeout is reported as an Error failure, so it takes the normal result path.
            OnShowEnd(new ADResult() { isSuccess = false, failReason = ADFailReason.Error });
        }

        protected void DisposeCtx() {
            if (ctx == null) return;
            ctx.Dispose();
            ctx = null;
        }
    }

    #endregion

    public AdCtrler(IFrameworkFacade ff) {
        vadrw = new VAD_RW(ff);
        vadfs = new VAD_FS(ff);
    }

    public void ShowBannerAd(AdSlot slot) {
        PlatformTools.ShowBannerAd(slot + "");
    }

    public void HideBannerAd(AdSlot slot) {
        PlatformTools.HideAd(ADType.Banner, slot + "");
    }

    public void ShowFullScreenVideo(AdSlot slot) {
        vadfs.Show(slot);
    }

    public void ShowFullScreenVideo(AdSlot slot, Action onSuccess) {
        vadfs.Show(onSuccess, slot);
    }

    public void ShowRewardVideo(AdSlot slot, Action onSuccess) {
        // Empty messages mean no toast before the ad and the generic failure toast on any failure.
        vadrw.Show(onSuccess, "", "", slot);
    }

    public void ShowRewardVideo(AdSlot slot, Action onSuccess, string toaseMsg, string notCplMsg) {
        vadrw.Show(onSuccess, toaseMsg, notCplMsg, slot);
    }

    public void ShowRewardVideo(Action onSuccess, string toaseMsg, string notCplMsg) {
        vadrw.Show(onSuccess, toaseMsg, notCplMsg, AdSlot.Unknow);
    }
}
