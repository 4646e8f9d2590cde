/*
 * Stage page: OnShow writes the level title and star row from a VO, and the page hosts the colour
 * toggles and the buttons. SetColors takes items from one of two pools and forwards each colour
 * choice from StageBtnItem.onVC through OnTglVC to this page's onVC. OnStageReady enables the
 * buttons, SetPcs moves the progress slider, and OnStageCpl recycles the items and disables the
 * buttons again. ShowNewStar and ShowStarAnime light and spin the stars using the VO's star count.
 */
using BeadSort.Config;
using DG.Tweening;
using I18n;
using LitJson;
using MgrBase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BeadSort.UI
{

    /// 关卡页
    public class StagePage : UIPageBase
    {
        public Slider pcsSld;
        public Image[] star5Imgs;
        public I18nText lvTxt;

        // 主要色
        public Transform itemMRoot;
        public StageBtnItem itemMPfb;

        // 次要色
        public Transform itemSRoot;
        public StageBtnItem itemSPfb;

        // 按钮
        public UIButton startBtn;
        public UIButton skipBtn;
        public UIButton optionBtn;

        // 选项弹窗
        public GameObject optContent;
        public UIButton vibrateBtn;
        public UIButton retryBtn;

        // 按钮池
        IObjectPool<StageBtnItem> pool;
        IObjectPool<StageBtnItem> poolM;
        IObjectPool<StageBtnItem> poolS;

        public class VO
        {
            public bool isSpStage;
            public int stageIndex;
            public int starCount;
        }
        /// <summary>
        /// Set by OnShow; ShowNewStar reads its starCount later.
        /// </summary>
        VO vo;

        public System.Action<ColorSet> onVC;

        private void OnTglVC(ColorSet color)
        {
            onVC?.Invoke(color);
        }

        protected override void OnInit()
        {
            // 禁用所有按钮
            SetInteractable(false);
            optContent.SetActive(false);

            // 按钮事件
            vibrateBtn.AddClick(On_vibrateBtn_Tap);
            optionBtn.AddClick(On_optionBtn_Tap);

            // White means vibration is on, black means off.
            vibrateBtn.targetGraphic.color = PlatformTools.isVibrate ? Color.white : Color.black;

            // 初始化池子
            poolM = new ComponentPool<StageBtnItem>(itemMPfb, itemMRoot, true);
            // poolS serves more than four colours and poolM four or fewer, each under its own
            // root.
            poolS = new ComponentPool<StageBtnItem>(itemSPfb, itemSRoot, true);

            // The extra canvas on the star row's parent is added two seconds after init.
            Timer.SetTimeOut(AddCvs, 2f);
        }

        private void AddCvs()
        {
            GuideHelper.AddCanvas(star5Imgs[0].transform.parent, 500, false);
        }

        protected override void OnShow(UISwitchEvent e)
        {
            // The show data must be a VO; anything else leaves vo null and the next check throws.
            vo = e.data as VO;

            pcsSld.value = 0;
            if (vo.isSpStage)
            {
                lvTxt.Set("stage.title.splv");
            }
            else
            {
                // stageIndex counts from zero, so index 0 is shown as level 1.
                lvTxt.Set("stage.title.lv", vo.stageIndex + 1);
            }

            // 星级
            star5Imgs[0].transform.parent.gameObject.SetActive(!vo.isSpStage);
            // Exactly five images are expected. For example, starCount 3 makes stars 0 to 2 white
            // and 3 to 4 black.
            for (int i = 0; i < 5; i++)
            {
                star5Imgs[i].color = (i < vo.starCount) ? Color.white : Color.black;
            }
        }



        // 设置试管
        public void SetColors(List<ColorSet> colors)
        {
            StageBtnItem itemFirst = null;
            // Five colours use poolS, and four use poolM.
            pool = colors.Count > 4 ? poolS : poolM;
            for (int i = 0; i < colors.Count; i++)
            {
                StageBtnItem item = pool.Get();
                item.Set(colors[i]);
                // 监听回调
                item.onVC = OnTglVC;

                if (itemFirst == null)
                {
                    itemFirst = item;
                }
            }
            // Turning on the first item reports its colour through onVC, unless a reused item is
            // still on; the stage sets its first colour itself. With an empty list itemFirst stays
            // null and this throws.
            itemFirst.tgl.isOn = true;
        }

        // 开启了关卡
        public void OnStageReady()
        {
            SetInteractable(true);
        }

        // 设置进度条
        public void SetPcs(float pcs)
        {
            pcsSld.value = pcs;
        }

        // 关卡完成了
        public void OnStageCpl()
        {
            pool.RecycleAll();
            SetInteractable(false);
        }

        // 显示一个新的星级
        public void ShowNewStar()
        {
            // Lights the star just after those already shown, e.g. starCount 2 lights index 2.
            // With five stars and starCount 5 this is out of range.
            star5Imgs[vo.starCount].color = Color.white;
        }


        public Tween ShowStarAnime()
        {
            ShowNewStar();
            Tween t = null;
            // Each star gets its own sequence delayed by i times 0.1 seconds, and t keeps the last
            // one, which ends last. With five stars it starts at 0.4 seconds and ends at 1.4
            // seconds. With no images this returns null.
            for (int i = 0; i < star5Imgs.Length; i++)
            {
                t = DOTween.Sequence()
                    .AppendInterval(i * 0.1f)
                    .Append(star5Imgs[i].transform.DOLocalRotate(Vector3.forward * 360, 1, RotateMode.LocalAxisAdd));
            }
            return t;
        }

        // 设置交互状态
        protected virtual void SetInteractable(bool isOn)
        {
            // startBtn and optionBtn stay as they are; only these three follow the stage state.
            skipBtn.interactable = isOn;
            vibrateBtn.interactable = isOn;
            retryBtn.interactable = isOn;
        }

        // 点击了选项
        private void On_optionBtn_Tap()
        {
            optContent.SetActive(!optContent.activeSelf);
        }

        // 点击了振动
        private void On_vibrateBtn_Tap()
        {
            // The setting flips from the current platform state, and the colour is then read back
            // from PlatformTools.isVibrate after the data change.
            FrameworkFacade<GameMgr>.Instance.data.isVibrate.Value = !PlatformTools.isVibrate;
            vibrateBtn.targetGraphic.color = PlatformTools.isVibrate ? Color.white : Color.black;
        }
    }
}
