/*
 * Runs the stage loop: it picks the stage config, shows the stage page, starts the gameplay
 * controller, and when a stage ends decides which panels and ads come next before reloading. A
 * Context shares the persistent stage, star and trial counters and the special-stage and
 * trial-skin flags across strategies. BusinessStrategyFactory picks one BSBase subclass to drive
 * the page and the end-of-stage flow. A strategy may swap itself for a TrialBS by assigning
 * main.bs. Each cycle runs StartStage_Pre, then StartStage_Post, then ctrler.onEnd → OnStageEnd →
 * bs.OnEnd → end panels, then HideAllAndReload → ReloadStage, which disposes and starts the next
 * cycle. A Guide overlays the first stage.
 */
using BeadSort.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort
{
    public class StageCtrler
    {
        Guide guide;
        GameMgr game;
        BeadSort.StageLv.Ctrler ctrler;
        Context ctx;

        List<Config.Stage> cfgs;
        List<Config.Stage> spCfgs;

        /// <summary>
        /// The active strategy. It can be replaced mid-session, so always call through this field
        /// rather than keeping a reference.
        /// </summary>
        BSBase bs;

        public StageCtrler(GameMgr game)
        {
            this.game = game;
            cfgs = game.cfg.stages;
            spCfgs = game.cfg.spStages;

            ctrler = new BeadSort.StageLv.Ctrler()
            {
                res = game.res,
                pool = game.pool,
                input = game.input,
                onEnd = OnStageEnd,
            };

            ctx = new Context()
            {
                curStageIndex = game.data.curStage,
                starCount = game.data.starCount,
                trialCount = game.data.trialCount,
            };
            // Must come after ctx is built, because the factory reads ctx.curStageIndex and may
            // overwrite ctx.StagePageName and ctx.EndPanelName.
            bs = BusinessStrategyFactory();
            bs.main = this;
            bs.ctx = ctx;

            #region DEBUG
            if (GlobalConfig.Debug.debugMode)
            {
                if (GlobalConfig.Debug.isSp)
                {
                    ctx.isSpStage = true;
                }
                if (GlobalConfig.Debug.isTrial)
                {
                    ctx.isTrialSkin = true;
                }
            }
            #endregion

            // The tutorial runs only on stage index 0. Otherwise a banner is scheduled after a
            // delay of 2, but not while the Fkbz mode is playing.
            if(ctx.curStageIndex.Value == 0)
            {
                guide = new Guide(this);
            }
            else if (!game.fkbz.isPlaying.Value)
            {
                Timer.SetTimeOut(ShowBanner, 2);
            }
        }

        #region 业务策略器
        /// <summary>
        /// Per-session flow state plus the persistent counters, which write through to DataMgr
        /// storage. It is shared by reference with every strategy instance.
        /// </summary>
        private class Context
        {
            private bool _isSpStage;
            public bool isSpStage { 
                get => _isSpStage;
                // Clearing the flag also forgets the chosen special config, so the next special
                // stage rolls a new random one in GetCurConfig. Setting it to true keeps any
                // existing index.
                set
                {
                    if (!value)
                    {
                        spStageIndex = -1;
                    }
                    _isSpStage = value;
                }
            }
            public bool isTrialSkin;
            public int spStageIndex = -1;
            public UIName StagePageName = UIName.StagePage;
            public UIName EndPanelName = UIName.EndPanel;

            public IObservable<int> curStageIndex;
            public IObservable<int> starCount;
            public IObservable<int> trialCount;
        }

        /// <summary>
        /// Strategy hooks. OnStart must return the shown StagePage, which becomes ctrler.page.
        /// OnEnd runs once when the gameplay controller reports the stage finished.
        /// </summary>
        private class BSBase
        {
            public StageCtrler main;
            public Context ctx;

            public virtual void OnInit() { }
            public virtual StagePage OnStart() => null;
            public virtual void OnEnd() { }
        }

        #region 业务策略器的工厂
        BSBase BusinessStrategyFactory()
        {
            // When the fusion context is valid, the Tgds stage page and end panel are used and the
            // trial switch moves to stage 8. The Fkbz strategy is only considered when the fusion
            // context is not valid.
            if (FusionMgr.Context.isVaild)
            {
                ctx.StagePageName = UIName.TgdsStagePage;
                ctx.EndPanelName = UIName.TgdsEndPanel;
                TrialSwichBS.switchIndex = 8;
            }
            else
            {
                if (game.fkbz.needUI)
                {
                    return new FkbzBS(game.fkbz);
                }
            }
            // Example without fusion: switchIndex is 3, so at stage 2 TrialSwichBS is used and at
            // stage 5 TrialBS is used. With fusion the threshold becomes 8. The static keeps that
            // value for later factory calls.
            if(ctx.curStageIndex.Value < TrialSwichBS.switchIndex)
            {
                return new TrialSwichBS();
            }
            else
            {
                return new TrialBS();
            }
        }
        #endregion

        #region 特殊询问类
        /// <summary>
        /// Shared end-of-stage flow. Each normal win adds a star and a stage. Every fifth star
        /// triggers the special-stage offer, and special stages end without a star.
        /// </summary>
        private class SpAskBS : BSBase
        {
            public override StagePage OnStart()
            {
                var page = main.game.ui.ShowPanel(ctx.StagePageName, new StagePage.VO
                {
                    isSpStage = ctx.isSpStage,
                    stageIndex = main.curCfg.index,
                    starCount = ctx.starCount.Value,
                }) as StagePage;

                // The skip and retry buttons both go through ads before the stage reloads; see
                // On_skipBtn_Tap and On_retryBtn_Tap.
                page.skipBtn.AddClick(main.On_skipBtn_Tap);
                page.retryBtn.AddClick(main.On_retryBtn_Tap);
                return page;
            }

            public override void OnEnd()
            {
                var vo = new EndPanel.VO();
                vo.onAnimeEnd = OnAnimeEnd;
                vo.onNextBtnTap = On_nextBtn_Tap;
                // Finishing a special stage returns to normal play without counting a star or
                // advancing the stage index.
                if (ctx.isSpStage)
                {
                    ctx.isSpStage = false;
                    main.game.ui.ShowPanel(ctx.EndPanelName, vo);
                    return;
                }
                // Both counters persist at once, so the finished stage is saved before any panel
                // appears.
                ++ctx.starCount.Value;
                ++ctx.curStageIndex.Value;
                vo.isShowFlyStar = true;
                // The target is read after the increment but before any wrap. Example: stars going
                // from 2 to 3 fly to star5Imgs[2], and the fifth star flies to star5Imgs[4] before
                // the counter resets to 0.
                vo.starFlyPos = main.ctrler.page.star5Imgs[ctx.starCount.Value-1].transform.position;
                vo.onStarAdd = ShowNewStar;
                if (ctx.starCount.Value == 5)
                {
                    ctx.starCount.Value = 0;
                    vo.onStarAdd = StarCollectComplete;
                    // With no onAnimeEnd, the end panel shows no next button. The flow continues
                    // through the star animation into AskSpStage instead.
                    vo.onAnimeEnd = null;
                }
                main.game.ui.ShowPanel(ctx.EndPanelName, vo);
            }

            protected virtual void OnAnimeEnd() => ShowNextBtn();
            protected void ShowNextBtn() => main.game.ui.GetPanel<EndPanel>(ctx.EndPanelName).ShowNextBtn();
            protected void ShowNewStar() => main.ctrler.page.ShowNewStar();
            /// <summary>
            /// Chains the page's star animation into the special-stage offer through the tween's
            /// onComplete.
            /// </summary>
            protected void StarCollectComplete() => main.ctrler.page.ShowStarAnime().onComplete = AskSpStage;

            float maxTrial = GlobalConfig.Game.maxTrial;

            protected void AskSpStage() => main.game.ui.ShowPanel(UIName.SpStageAskPanel, new SpStageAskPanel.VO
            {
                onAd = On_SpAsk_AdBtn_Tap,
                onSkip = SkipSpStage,
            });
            protected void On_SpAsk_AdBtn_Tap() => main.game.ad.ShowRewardVideo(AdSlot.RIntoSpStage, On_SpAsk_AdEnd);
            protected virtual void SkipSpStage() => On_nextBtn_Tap();
            /// <summary>
            /// The rewarded ad succeeded. The flag makes the reload pick a special config in
            /// GetCurConfig.
            /// </summary>
            protected void On_SpAsk_AdEnd()
            {
                ctx.isSpStage = true;
                HideAllAndReload();
            }

            protected void On_nextBtn_Tap()
            {
                // A full-screen ad is shown before moving on only when the finished config index
                // is above 0. Otherwise the stage reloads at once.
                if(main.curCfg.index > 0)
                {
                    main.game.ad.ShowFullScreenVideo(AdSlot.FNextStage, HideAllAndReload);
                }
                else
                {
                    HideAllAndReload();
                }
            }

            protected void HideAllAndReload()
            {
                main.game.ui.HideAllPanel();
                main.ReloadStage();
            }
        }
        #endregion

        #region 趣味备栈
        /// <summary>
        /// Strategy for the Fkbz mode, chosen only when the fusion context is not valid and fkbz
        /// needs UI. It counts its own passes toward a five-step progress bar instead of stars.
        /// </summary>
        private class FkbzBS : SpAskBS
        {
            /// <summary>
            /// Hides the inherited maxTrial field, so the Fkbz bar always needs 5 passes, whatever
            /// the global setting is.
            /// </summary>
            const float maxTrial = 5;
            private FkbzCtrler ctrler;

            public FkbzBS(FkbzCtrler ctrler)
            {
                this.ctrler = ctrler;
            }

            /// <summary>
            /// Stored under its own key, so the pass count survives restarts independently of
            /// trialCount.
            /// </summary>
            ILocalStorage<int> passCount = new LocalStorageInt("FkbzBS.passCount", 0);

            public override StagePage OnStart()
            {
                // Once Fkbz has ended, this strategy hands over to a TrialBS for the rest of the
                // session and delegates the page setup to it.
                if (ctrler.state == FkbzCtrler.State.End)
                {
                    var trialBS = new TrialBS() { main = main, ctx = ctx };
                    main.bs = trialBS;
                    return trialBS.OnStart();
                }
                var page = base.OnStart();
                // Hides the star row (the parent of the first star image), since this mode gives
                // no stars.
                page.star5Imgs[0].transform.parent.gameObject.SetActive(false);
                return page;
            }

            public override void OnEnd()
            {
                // Advances the stage without touching starCount, so the special-stage offer never
                // appears in this mode.
                ++passCount.Value;
                ++ctx.curStageIndex.Value;
                if (ctx.isTrialSkin)
                {
                    ctx.isTrialSkin = false;
                }
                var vo = new EndPanel.VO();
                vo.onAnimeEnd = ShowFkbzPcs;
                vo.onNextBtnTap = On_nextBtn_Tap;
                // Opens UIName.EndPanel directly rather than ctx.EndPanelName. These match here,
                // because this strategy is only built when fusion is not valid.
                main.game.ui.ShowPanel(UIName.EndPanel, vo);
            }

            void ShowFkbzPcs()
            {
                var pcs = passCount.Value;
                var vo = new FkbzTrialPanel.VO();
                vo.lvIndex = ctrler.lvIndex.Value;
                // At 5 passes the bar fills, the counter resets and Fkbz is marked playing. The
                // trial button then jumps to that mode.
                if (pcs >= maxTrial)
                {
                    ctrler.isPlaying.Value = true; 
                    passCount.Value = 0;
                    vo.pcsTo = 1;
                    vo.onTrialBtnTap = On_TrialBtn_Tap;
                }
                else
                {
                    // Fills the bar to a random point in the half step below the pass count.
                    // Example: pcs 2 gives a value between 0.3 and 0.4 (float Range is inclusive).
                    vo.pcsTo = UnityEngine.Random.Range((pcs - 0.5f) / maxTrial, pcs / maxTrial);
                    // Stage index 3 here means stage 2 was just finished, since OnEnd already
                    // incremented it. That stage also gets the skin-trial offer.
                    if (ctx.curStageIndex.Value == 3)
                    {
                        vo.onAnimeEnd = ShowTrialPanel;
                    }
                    else
                    {
                        vo.onAnimeEnd = ShowNextBtn;
                    }
                }
                main.game.ui.ShowPanel(UIName.FkbzTrialPanel, vo);
            }

            void ShowTrialPanel()
            {
                main.game.ui.HidePanel(UIName.FkbzTrialPanel);
                // Presets the counter to the cap so that ShowTrialPcs's increment passes it. The
                // trial bar then shows full with the trial button right away.
                ctx.trialCount.Value = GlobalConfig.Game.maxTrial;
                new TrialBS() { main = main, ctx = ctx }.ShowTrialPcs();
            }

            void On_TrialBtn_Tap()
            {
                main.game.ui.HideAllPanel();
                main.game.JumpToFkbz();
            }
        }
        #endregion

        #region 皮肤试用
        /// <summary>
        /// Skin-trial strategy. After each normal win's star animation it advances a trial progress
        /// bar, and a full bar offers a rewarded ad that reloads the stage with the "Trial" skin.
        /// </summary>
        private class TrialBS : SpAskBS
        {
            float maxTrial = GlobalConfig.Game.maxTrial;

            public override void OnEnd()
            {
                if (ctx.isTrialSkin)
                {
                    ctx.isTrialSkin = false;
                }
                base.OnEnd();
            }

            /// <summary>
            /// Replaces the plain next button with the trial progress panel. That panel shows the
            /// next button after its own animation.
            /// </summary>
            protected override void OnAnimeEnd() => ShowTrialPcs();

            public void ShowTrialPcs()
            {
                // Pre-increment, so the value compared below already counts the stage just won.
                var trial = ++ctx.trialCount.Value;
                var vo = new TrialPanel.VO();
                vo.onAnimeEnd = ShowNextBtn;
                // A full bar resets the counter to 0 and offers the trial button. Example: with
                // maxTrial 4, the fourth counted win fills it.
                if (trial >= maxTrial)
                {
                    ctx.trialCount.Value = 0;
                    vo.pcsTo = 1;
                    vo.onTrialBtnTap = On_TrialBtn_Tap;
                }
                else
                {
                    // Partial fill in the half step below the count. With maxTrial 4 and trial 2,
                    // the bar lands between 0.375 and 0.5.
                    vo.pcsTo = UnityEngine.Random.Range((trial - 0.5f) / maxTrial, trial / maxTrial);
                }
                main.game.ui.ShowPanel(UIName.TrialPanel, vo);
            }

            protected void On_TrialBtn_Tap() => main.game.ad.ShowRewardVideo(AdSlot.RTrialSkin, On_Trial_AdEnd);
            protected void On_Trial_AdEnd()
            {
                ctx.isTrialSkin = true;
                HideAllAndReload();
            }

            /// <summary>
            /// Declining the special stage still advances the trial bar, which also restores the
            /// next button that the fifth-star path left out.
            /// </summary>
            protected override void SkipSpStage()
            {
                main.game.ui.HidePanel(UIName.SpStageAskPanel);
                ShowTrialPcs();
            }
        }
        #endregion

        #region 皮肤试用切换类
        /// <summary>
        /// Used for the early stages. Before switchIndex it acts like SpAskBS. From switchIndex on,
        /// its OnAnimeEnd upgrades to TrialBS.
        /// </summary>
        private class TrialSwichBS : SpAskBS
        {
            /// <summary>
            /// Static, so the factory's fusion value of 8 applies to every instance.
            /// </summary>
            public static int switchIndex = 3;

            protected override void OnAnimeEnd()
            {
                // From the switch stage on, trialCount is preset to maxTrial so the first trial bar is
                // full. This strategy then replaces itself with a TrialBS for good.
                if(ctx.curStageIndex.Value >= switchIndex)
                {
                    ctx.trialCount.Value = GlobalConfig.Game.maxTrial;
                    var bs = new TrialBS() { main = main, ctx = ctx };
                    main.bs = bs;
                    bs.ShowTrialPcs();
                }
                else
                {
                    base.OnAnimeEnd();
                }
            }
        }
        #endregion

        #endregion

        #region 引导类
        /// <summary>
        /// First-stage tutorial, driven by UI show events and a polling timer. Its steps are: wait
        /// until the vacuum holds something, wait until it is empty again, highlight an unchecked
        /// toggle, then wait for that toggle to change.
        /// </summary>
        private class Guide
        {
            StageCtrler main;

            public Guide(StageCtrler main)
            {
                this.main = main;
                Listen(true);
            }

            /// <summary>
            /// The same handler is passed for adding and for removing, so isOn false detaches
            /// exactly what true attached.
            /// </summary>
            private void Listen(bool isOn)
            {
                FrameworkFacade<GameMgr>.Instance.ui.Listen(isOn, UIMgr.Event.UI_SHOW, new Action<UISwitchEvent>(On_UI_SHOW));
            }

            private void On_UI_SHOW(object arg)
            {
                var e = arg as UISwitchEvent;
                // Panels are matched by the enum name, so the Tgds page names are tracked when
                // fusion is active. Each showing of the stage page restarts the tutorial at step 1
                // and hides the vibrate and skip button groups.
                if (e.showUiName == main.ctx.StagePageName.ToString())
                {
                    guidePanel = FrameworkFacade<GameMgr>.Instance.ui.ShowPanel(UIName.GuidePanel) as GuidePanel;
                    guidePanel.SetStep1();
                    step = 1;
                    timer = Timer.SetTimeOut(WaitForVacuumDown, 1);
                    page = FrameworkFacade<GameMgr>.Instance.ui.GetPage<StagePage>(main.ctx.StagePageName);
                    page.vibrateBtn.transform.parent.gameObject.SetActive(false);
                    page.skipBtn.transform.parent.gameObject.SetActive(false);
                }
                else if(e.showUiName == main.ctx.EndPanelName.ToString())
                {
                    // The first end panel finishes the tutorial for good. Listening stops, the
                    // hidden buttons come back, and references are dropped, so later events no
                    // longer reach this guide.
                    Listen(false);
                    main.ShowBanner();
                    page.vibrateBtn.transform.parent.gameObject.SetActive(true);
                    page.skipBtn.transform.parent.gameObject.SetActive(true);
                    FrameworkFacade<GameMgr>.Instance.ui.HidePanel(UIName.GuidePanel);
                    Stop();
                    main = null;
                    page = null;
                    guidePanel = null;
                }
            }

            int timer;
            // 关卡销毁（重开、跳出）时停止轮询并解除开关监听，关卡页再次显示时重新开始
            public void Stop()
            {
                Timer.ClearTimer(timer);
                if (curTgl)
                {
                    curTgl.onValueChanged.RemoveListener(OnTglVC);
                    curTgl = null;
                }
            }

            void WaitForVacuumDown()
            {
                timer = Timer.SetInterval(Update, .25f);
            }

            int step;
            private GuidePanel guidePanel;
            private StagePage page;
            private Toggle curTgl;

            /// <summary>
            /// Polled every 0.25 after a delay of 1. Steps 3 and 4 need no polling; step 3 advances
            /// through the toggle listener.
            /// </summary>
            private void Update()
            {
                switch (step)
                {
                    // Step 1 waits until the vacuum center has at least one child.
                    case 1:
                        if (main.ctrler.vacuum.center.childCount <= 0)
                        {
                            return;
                        }
                        step = 2;
                        guidePanel.SetStep2();
                        break;
                    // Step 2 waits until the vacuum center is empty again, then points at a toggle
                    // to press.
                    case 2:
                        if (main.ctrler.vacuum.center.childCount != 0)
                        {
                            return;
                        }
                        curTgl = GetCurToggle();
                        curTgl.onValueChanged.AddListener(OnTglVC);
                        step = 3;
                        guidePanel.SetStep3(curTgl.transform);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Fires on the first value change, whether on or off, and the listener is removed at
            /// once so it runs only once.
            /// </summary>
            void OnTglVC(bool isOn)
            {
                curTgl.onValueChanged.RemoveListener(OnTglVC);
                curTgl = null;
                step = 4;
                guidePanel.SetStep4();
            }

            Toggle GetCurToggle()
            {
                var page = FrameworkFacade<GameMgr>.Instance.ui.GetPage<StagePage>(main.ctx.StagePageName);
                // Uses the item root that is currently active, and returns the first active toggle
                // that is not yet on. It returns null when there is none.
                var tbCont = (page.itemMRoot.gameObject.activeSelf ? page.itemMRoot : page.itemSRoot);
                var tgls = tbCont.GetComponentsInChildren<Toggle>();
                foreach (var t in tgls)
                {
                    if (t.gameObject.activeSelf && !t.isOn)
                        return t;
                }
                return null;
            }
        }
        #endregion

        Config.Stage curCfg;
        public Config.Stage usingCfg => curCfg;

        public Config.Stage GetCurConfig()
        {
            Config.Stage result;
            if (ctx.isSpStage)
            {
                // The random special config is chosen once and kept until isSpStage is cleared. A
                // retry of a special stage therefore replays the same config.
                if (ctx.spStageIndex == -1)
                {
                    ctx.spStageIndex = UnityEngine.Random.Range(0, spCfgs.Count);
                }
                result = spCfgs[ctx.spStageIndex];
                result.Init(game.cfg, -1);
                return result;
            }
            int lvIndex = ctx.curStageIndex.Value;
            // Past the end of the list, the last config repeats. Example: with 30 configs and
            // curStage 45, cfgs[29] is used, while the saved index keeps growing.
            if (lvIndex >= cfgs.Count - 1)
            { 
                lvIndex = cfgs.Count - 1;
            }
            result = cfgs[lvIndex];
            result.Init(game.cfg, lvIndex);
            return result;
        }

        public void StartStage_Pre(Config.Stage cfg)
        {
            curCfg = cfg;
            UbdaEvents.stage.into.Send(cfg.index);
        }

        /// <summary>
        /// Must follow StartStage_Pre, because strategies read main.curCfg while building the page.
        /// </summary>
        public void StartStage_Post()
        {
            ctrler.page = bs.OnStart();
            // A zero-delay timeout runs the controller setup later, after the page from bs.OnStart
            // is in place. Failures are logged instead of thrown.
            Timer.SetTimeOut(InitStage, 0f);
        }

        public void Dispose() => DisposeStage();

        void InitStage()
        {
            try
            {
                ctrler.Init(curCfg, ctx.isSpStage, ctx.isTrialSkin ? "Trial" : "Default");
            }
            catch (Exception e)
            {
                Console.Error(e);
            }
        }

        void DisposeStage()
        {
            guide?.Stop();
            try
            {
                ctrler.Dispose();
                game.pool.RecycleAll();
            }
            catch (Exception e)
            {
                Console.Error(e);
            }
        }

        void OnStageEnd()
        {
            UbdaEvents.stage.fin.Send(curCfg.index);
            bs.OnEnd();
        }

        /// <summary>
        /// The order is: dispose the old stage and recycle pooled objects, choose the config from
        /// the updated context, and then start. Context changes must therefore happen before this
        /// call.
        /// </summary>
        void ReloadStage()
        {
            Dispose();
            StartStage_Pre(GetCurConfig());
            StartStage_Post();
        }

        /// <summary>
        /// Used for skip and retry, which leave a stage mid-play, so the controller is force-ended
        /// before disposal.
        /// </summary>
        void ReloadStage_Force()
        {
            ctrler.ForceEnd();
            ReloadStage();
        }

        #region 按钮响应类
        void On_skipBtn_Tap() => game.ad.ShowRewardVideo(AdSlot.RSkipStage, On_SkipAd_End);
        void On_SkipAd_End()
        {
            // Skipping a special stage returns to normal play without advancing. Skipping a normal
            // stage advances one stage but gives no star. Either way the trial skin is dropped.
            if (ctx.isSpStage){ctx.isSpStage = false;}
            else{ ctx.curStageIndex.Value++; }
            if (ctx.isTrialSkin){ctx.isTrialSkin = false;}
            ReloadStage_Force();
        }
        void On_retryBtn_Tap() => game.ad.ShowFullScreenVideo(AdSlot.FRetryStage, ReloadStage_Force);

        void ShowBanner() => game.ad.ShowBannerAd(AdSlot.Banner);
        #endregion
    }
}
