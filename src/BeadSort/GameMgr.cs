/*
 * Central game facade: its Init overrides build config, data, resources and pools, UI, button
 * feedback, input, controllers and the ad controller. InitRes relies on cfg from InitConfig.
 * StartGameWithEndOfInit shows the load page, whose end calls ResLoadCpl; that either resumes the
 * fkbz jump or enters the current stage. Two matching pairs of flows leave and re-enter the
 * project, fkbz and Fusion. Leaving emits OnProjectLeave, hides the banner, panels and stage,
 * hands control on, then schedules deactivation of this GameObject. Returning emits
 * OnProjectReturn, reactivates it, and schedules showing the banner and restarting the current
 * stage. FusionMgr keeps the static jump-out callback and routes JumpIn to the live GameMgr or to
 * the index scene.
 */
using BeadSort.Config;
using DG.Tweening;
using InputModule;
using MgrBase;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UIMgr;
using UnityEngine.UI;
using BeadSort.UI;
namespace BeadSort
{
    public class GameMgr : FrameworkFacade<GameMgr>
    {
        public class UIBtnStyle
        {
            /// <summary>
            /// Bit flags combined with | and tested with &amp;, e.g. Vibrate | SE0 is 3.
            /// </summary>
            public const int Vibrate = 1;   // 震动
            public const int SE0 = 1 << 1;  // 短促的打击音
        }

        // ========================================
        override public string projectName
        {
            get
            {
                return "BeadSort";
            }
        }

        // 子模块 ===============================
        public CfgMgr cfg { get; private set; }
		public DataMgr data { get; private set; }
		public ResMgr res { get; private set; }
		new public InputBase input { get; private set; }
        public PoolMgr pool { get; private set; }

        // 控制器 ===============================
        public AdCtrler ad;
        public DateCtrler date;
        public StageCtrler stage;
        public FkbzCtrler fkbz;
        protected UBDACtrler ubda;

        // 框架流程 ===============================
        protected override void InitConfig()
        {
            cfg = new CfgMgr();
            // InitRes reads cfg.beads, cfg.containers and cfg.stageBgs, so config must be loaded
            // before resources.
            cfg.LoadAndInitSelf();
        }

        protected override void InitData()
        {
            date = new DateCtrler(this);
			data = new DataMgr();
		}

		protected override void InitRes()
		{
			// 载入资源
			res = new ResMgr();
			res.LoadAll(cfg);
			// 创建 res 池
			pool = new PoolMgr(gameObject.transform, true, "PoolRoot");
			pool.Init(res);
        }

        protected override void InitUI()
        {
            base.InitUI();

            // 按钮声音
            UIButton.Init(ui3d.root, UIBtnStyle.Vibrate | UIBtnStyle.SE0, OnUIBtnTap);
        }

        protected override void InitInput()
        {
            // 创建 Input
            RectTransform root = UIMgr.Tools.AddEmptyFullChild("Input", ui.root);
            // As first child of ui.root the input layer draws behind its sibling panels. The
            // transparent Image gives the full-screen rect a graphic to receive pointer input
            // without showing anything.
            root.SetAsFirstSibling();
            Image bgImg = root.gameObject.AddComponent<Image>();
            bgImg.color = new Color(1, 1, 1, 0);

            // 初始化脚本
            input = root.gameObject.AddComponent<UIDragInputter>();

        }

        protected override void InitCtrlers()
        {
            // FkbzCtrler 需要 stage，先进行初始化
            fkbz = new FkbzCtrler();
            stage = new StageCtrler(this);
            ad = new AdCtrler(this);
            ubda = new UBDACtrler();
        }

        override protected IADCtrler InitPlatformAD()
        {
            // If constructing the Wonder controller throws, the error is written and the base
            // class's ad controller is used instead.
            try
            {
                // 新版本接入广告SDK
                return new WonderAndroidAdCtrler();
            }
            catch (Exception e)
            {
                Console.Error(e);
                return base.InitPlatformAD();
            }
        }

        // ================================================
        protected override Dictionary<string, CreateConfig> Init_GetUIConfig()
        {
            Dictionary<string, CreateConfig> dict = new Dictionary<string, CreateConfig>();
            Assembly ass = Assembly.GetAssembly(GetType());

            // 通用 UI
            string commonPath = "Prefab/UI/Common/";
            // Common UI types are looked up with an empty namespace prefix, and all of them live
            // under commonPath.
            GetUITypeWithEnum<CommonUIName>(ass, "", t => CollectUIDict(dict, commonPath, t.Name, t));

            // 游戏项目的 UI
            string pagePath = "Prefab/UI/Page/";
            string panelPath = "Prefab/UI/Panel/";
            string projPathSpace = "BeadSort.UI.";
            GetUITypeWithEnum<UIName>(ass, projPathSpace, t =>
            {
                // A type name ending in "Page", such as LoadPage, uses pagePath; any other name
                // uses panelPath.
                CollectUIDict(dict, t.Name.EndsWith("Page") ? pagePath : panelPath, t.Name, t);
            });

            return dict;
        }

		/// 进入游戏
		protected override void StartGameWithEndOfInit()
		{
			// A lockFrame of zero or less leaves Application.targetFrameRate as it was.
			if (GlobalConfig.Game.lockFrame > 0)
			{
                Application.targetFrameRate = GlobalConfig.Game.lockFrame;
			}
			// ResLoadCpl travels as the panel's show data; LoadPage calls it when its progress
			// tween ends.
			ui.ShowPanel(UIName.LoadPage, new TweenCallback(ResLoadCpl));
        }

        public void ResLoadCpl()
        {
            // Passing the stored value as both new and old value applies the saved sound setting
            // once, without a real change.
            AudioSourceSwitch.isSound = data.isSound;
            On_isSound_VC(data.isSound.Value, data.isSound.Value);
            // 跳转？
            if (fkbz.state == FkbzCtrler.State.Playing)
            {
                JumpToFkbz();
            }
            else
            {
                GotoCurStage();
			}
		}

		// ================================================
		private void OnUIBtnTap(UIButton button, int style)
        {
            // 震动
            if ((style & UIBtnStyle.Vibrate) > 0)
            {
                PlatformTools.VibrateShortHeavy();
            }
        }

		protected override void Listen(bool isOn)
		{
			data.isSound.Listen(isOn, On_isSound_VC);
			// Sound uses Listen because ResLoadCpl applies it itself; vibration uses
			// ListenAndInit.
			data.isVibrate.ListenAndInit(isOn, On_isVibrate_VC);
		}

        protected override void On_isSound_VC(bool nv, bool ov)
        {
            base.On_isSound_VC(nv, ov);
        }

		// ================ 场景 ================
		public void GotoCurStage()
		{
            GotoStage(stage.GetCurConfig());
		}

		public void GotoStage(Stage cfg)
		{
			// The stage's pre step runs now, while the scene load and StartStage_Post wait for the
			// Fade callback.
			stage.StartStage_Pre(cfg);
            Fade(GotoStage_Post);
        }

		private void GotoStage_Post()
		{
            // The Stage scene is loaded before StartStage_Post runs.
            LoadScene("Stage");
            stage.StartStage_Post();
		}

		// ================ 跳转 ================
		/// 还没跳转到 fkbz
		public void JumpToFkbz()
        {
			ui.FadeIn(LeaveTo_Fkbz, 0.25f);
		}

        private void LeaveTo_Fkbz()
        {
            // 退出通知
            ec.Emit(GameEvent.OnProjectLeave);

            try
            {
                // 关闭横幅广告
                ad.HideBannerAd(AdSlot.Banner);
                ui.HideAllPanel();
                // 结束 stage
                stage.Dispose();
                // 跳转
                fkbz.Jump();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            // Deactivation is scheduled outside the try, so it happens even when a leave step
            // failed; it runs through Timer rather than inline.
            Timer.SetTimeOut(LeaveTo_Fkbz_Step2, 0);
        }

        private void LeaveTo_Fkbz_Step2()
        {
            gameObject.SetActive(false);
        }


        // ----------------
        /// 刚回来
        public void BackFrom_Fkbz()
        {
            // 返回通知
            ec.Emit(GameEvent.OnProjectReturn);

            // The return event and reactivation come first; the banner and stage restart wait for
            // the scheduled step.
            gameObject.SetActive(true);
            Timer.SetTimeOut(BackFrom_Fkbz_Step2, 0);
		}

        private void BackFrom_Fkbz_Step2()
        {
            try
            {
                // 启动横幅广告
                ad.ShowBannerAd(AdSlot.Banner);
                // 开启 stage，先开启 stage
                stage.StartStage_Pre(stage.GetCurConfig());
                GotoStage_Post();
                ui.FadeOut(null, 0.25f);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

		// ================ Fusion ================
		/// 还没跳转到 jh
		public void Fusion_JumpOut()
        {
			ui.FadeIn(Fusion_JumpOut_Step1, 0.25f);
		}

        private void Fusion_JumpOut_Step1()
        {
            // 退出通知
            ec.Emit(GameEvent.OnProjectLeave);

            try
            {
                // 关闭横幅广告
                ad.HideBannerAd(AdSlot.Banner);
                ui.HideAllPanel();
                // 结束 stage
                stage.Dispose();
                // 跳转
                FusionMgr.Context.onJumpOut();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            Timer.SetTimeOut(Fusion_JumpOut_Step2, 0);
        }

        private void Fusion_JumpOut_Step2()
        {
            gameObject.SetActive(false);
        }


        // ----------------
        /// 刚回来
        public void Fusion_JumpIn()
        {
            // 返回通知
            ec.Emit(GameEvent.OnProjectReturn);

            gameObject.SetActive(true);
            Timer.SetTimeOut(Fusion_JumpIn_Step2, 0);
		}

        private void Fusion_JumpIn_Step2()
        {
            try
            {
                // 启动横幅广告
                ad.ShowBannerAd(AdSlot.Banner);
                // 开启 stage，先开启 stage
                stage.StartStage_Pre(stage.GetCurConfig());
                GotoStage_Post();
                ui.FadeOut(null, 0.25f);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    public class FusionMgr
    {
        public class Context
        {
            public static bool isVaild;
            public static Action onJumpOut;
        }

        public static void Init()
        {
            Context.isVaild = true;
        }

        // ================================================
        public static void SetJumpOut(Action onJumpOut)
        {
            Context.onJumpOut = onJumpOut;
        }

        // ================================================
        public static void JumpIn()
        {
            // Without a live GameMgr there is nothing to re-enter, so the game starts from the
            // index scene instead.
            if (GameMgr.HasInstance)
            {
                GameMgr.Instance.Fusion_JumpIn();
			}
			else
			{
				SceneManager.LoadScene("index");
			}
		}
    }
}
