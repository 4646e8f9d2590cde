/*
 * Turns game events into analytics sends. The constructor may prefix every Sender in the
 * UbdaEvents types with "BS" when the fusion context is valid. It then subscribes to ad calls and
 * results, UI button taps and project leave and return events. Each handler maps the event to a
 * UbdaEvents or TopUbdaEvents sender, mostly tagged with the current stage config index or the ad
 * slot. The BMS and UM sub-controllers are created in separate try blocks, so a failure in one is
 * logged and does not stop the other.
 */
using BeadSort.UBDASubCtrlers;
using System;
using System.Reflection;
using UBDA;
using UnityEngine;

namespace BeadSort
{
    public class UBDACtrler
    {
        /// <summary>
        /// Rewrites the shared static senders in place, so the prefix affects every later send in
        /// the process.
        /// </summary>
        void AddPrefix(string prefix)
        {
            // The first namespace segment (for example "BeadSort") limits the scan to this game's
            // own types.
            var classNameFragment = this.GetType().FullName.Split('.');
            var boundary = classNameFragment.Length == 0 ? "" : classNameFragment[0];
            var senderType = typeof(Sender);
            foreach (var type in this.GetType().Assembly.GetTypes())
            {
                var tn = type.FullName;
                // Full names are matched as substrings, so nested types inside a UbdaEvents class
                // also qualify.
                if (!(tn.Contains("UbdaEvents") && tn.StartsWith(boundary)))
                {
                    continue;
                }
                var fields = type.GetFields();
                foreach (var field in fields)
                {
                    // Only static fields whose declared type derives from Sender are changed. A
                    // field typed exactly as Sender fails IsSubclassOf and is left alone. Example:
                    // lv1e "stage" becomes "BSstage".
                    if (field.IsStatic && field.FieldType.IsSubclassOf(senderType))
                    {
                        var sender = field.GetValue(null) as Sender;
                        sender.msg.lv1e = prefix + sender.msg.lv1e;
                        sender.msg.lv1c = prefix + sender.msg.lv1c;
                    }
                }
            }
        }

        public UBDACtrler()
        {
            // The prefix is applied before any listener is attached, so no event is sent
            // unprefixed after this point.
            if (FusionMgr.Context.isVaild)
            {
                AddPrefix("BS");
            }
            Listen(true);
            #region 初始化子类
            try
            {
                bms = new BMSCtrler(
                    FrameworkFacade<GameMgr>.Instance.data.UID.Value,
                    Application.version);
            }
            catch (Exception e)
            {
                Console.Error(e);
            }

            try
            {
                um = new UMCtrler();
            }
            catch (Exception e)
            {
                Console.Error(e);
            }
            #endregion
        }

        BMSCtrler bms;
        UMCtrler um;

        private void Listen(bool isOn)
        {
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, AdCtrler.Event.OnVideoCall, OnVideoCall);
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, AdCtrler.Event.OnVideoRsl, OnVideoRsl);
            UIButton.Listen(isOn, On_UIBtnTap_ev);
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectLeave, OnProjectLeave_ev);
            FrameworkFacade<GameMgr>.Instance.ec.Listen(isOn, GameEvent.OnProjectReturn, OnProjectReturn_ev);
        }

        /// <summary>
        /// Leaving the project is reported as entering Fkbz, and returning as leaving it, each with
        /// the Fkbz level index.
        /// </summary>
        private void OnProjectLeave_ev(object e) => UbdaEvents.ev.intoFkbz.Send(FrameworkFacade<GameMgr>.Instance.fkbz.lvIndex.Value);
        private void OnProjectReturn_ev(object e) => UbdaEvents.ev.leaveFkbz.Send(FrameworkFacade<GameMgr>.Instance.fkbz.lvIndex.Value);

        /// <summary>
        /// Reads the config recorded by StageCtrler.StartStage_Pre, so it reflects the last stage
        /// that started.
        /// </summary>
        int curLv => FrameworkFacade<GameMgr>.Instance.stage.usingCfg.index;

        private void On_UIBtnTap_ev(UIButton.Event e)
        {
            // Matches on the instantiated object names (the "(Clone)" suffix from Instantiate) and
            // on the button object names. Normal and Tgds variants map to the same events, and
            // unmatched taps send nothing.
            switch (e.uiOwner.name)
            {
                case "StagePage(Clone)":
                case "TgdsStagePage(Clone)":
                    switch (e.btn.gameObject.name)
                    {
                        case "SkipBtn":
                            UbdaEvents.button.skip.Send(curLv); return;
                        case "RetryBtn":
                            UbdaEvents.button.retry.Send(curLv); return;
                    }
                    break;
                case "EndPanel(Clone)":
                case "TgdsEndPanel(Clone)":
                    switch (e.btn.gameObject.name)
                    {
                        case "NextBtn":
                            UbdaEvents.button.next.Send(curLv); return;
                    }
                    break;
                case "SpStageAskPanel(Clone)":
                    switch (e.btn.gameObject.name)
                    {
                        case "AdBtn":
                            UbdaEvents.button.adInToSp.Send(curLv); return;
                        case "SkipBtn":
                            UbdaEvents.button.skipSp.Send(curLv); return;
                    }
                    break;
                case "TrialPanel(Clone)":
                    switch (e.btn.gameObject.name)
                    {
                        case "TrialBtn":
                            UbdaEvents.button.skinTrial.Send(curLv); return;
                    }
                    break;
                case "FkbzTrialPanel(Clone)":
                    switch (e.btn.gameObject.name)
                    {
                        case "TrialBtn":
                            UbdaEvents.button.fkbzTrial.Send(curLv); return;
                    }
                    break;
            }
        }

        private void OnVideoCall(object arg)
        {
            var e = arg as AdCtrler.Context;
            switch (e.type)
            {
                // Video is the rewarded type. Every call sends the slot-tagged event, and the
                // three known slots also send a top event.
                case ADType.Video:
                    UbdaEvents.rwVideoAd.call.Send(e.slot);
                    switch (e.slot)
                    {
                        case AdSlot.RIntoSpStage: TopUbdaEvents.tRvadCallIntoSp.Send(); break;
                        case AdSlot.RTrialSkin: TopUbdaEvents.tRvadCallSkinTrial.Send(); break;
                        case AdSlot.RSkipStage: TopUbdaEvents.tRvadCallSkip.Send(); break;
                    }
                    break;
                // The skippable type is the full-screen slot family. Only next and retry have top
                // events.
                case ADType.VideoSkipable:
                    UbdaEvents.fsVideoAd.call.Send(e.slot);
                    switch (e.slot)
                    {
                        case AdSlot.FNextStage: TopUbdaEvents.tFvadCallNext.Send(); break;
                        case AdSlot.FRetryStage: TopUbdaEvents.tFvadCallRetry.Send(); break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only rewarded results are reported. Results of the skippable type are ignored.
        /// </summary>
        private void OnVideoRsl(object arg)
        {
            var e = arg as AdCtrler.Context;
            switch (e.type)
            {
                case ADType.Video:
                    // 只有成功的结果才算成功
                    if (!e.rsl.isSuccess) break;
                    UbdaEvents.rwVideoAd.success.Send(e.slot);
                    switch (e.slot)
                    {
                        case AdSlot.RIntoSpStage: TopUbdaEvents.tRvadSuccIntoSp.Send(); break;
                        case AdSlot.RTrialSkin: TopUbdaEvents.tRvadSuccSkinTrial.Send(); break;
                        case AdSlot.RSkipStage: TopUbdaEvents.tRvadSuccSkip.Send(); break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Fixed top-level events, created once when the type initializes. Each is sent without
    /// arguments from the ad handlers above.
    /// </summary>
    public static class TopUbdaEvents
    {
        public static Lv3 tRvadCallSkip = new Lv3("tRvadCallSkip", "top", "top", "置顶", "激励_发起_跳关", "置顶");
        public static Lv3 tRvadSuccSkip = new Lv3("tRvadSuccSkip", "top", "top", "置顶", "激励_成功_跳关", "置顶");
        public static Lv3 tRvadCallIntoSp = new Lv3("tRvadCallIntoSp", "top", "top", "置顶", "激励_发起_进入特殊关", "置顶");
        public static Lv3 tRvadSuccIntoSp = new Lv3("tRvadSuccIntoSp", "top", "top", "置顶", "激励_成功_进入特殊关", "置顶");
        public static Lv3 tRvadCallSkinTrial = new Lv3("tRvadCallSkinTrial", "top", "top", "置顶", "激励_发起_皮肤试用", "置顶");
        public static Lv3 tRvadSuccSkinTrial = new Lv3("tRvadSuccSkinTrial", "top", "top", "置顶", "激励_成功_皮肤试用", "置顶");
        public static Lv3 tFvadCallNext = new Lv3("tFvadCallNext", "top", "top", "置顶", "全屏_发起_下一关", "置顶");
        public static Lv3 tFvadCallRetry = new Lv3("tFvadCallRetry", "top", "top", "置顶", "全屏_发起_重玩", "置顶");
    }
}
