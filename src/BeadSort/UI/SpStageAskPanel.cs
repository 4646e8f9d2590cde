/*
 * Asks whether to watch an ad for a special stage or to skip it. Each button forwards to the
 * matching callback in the VO given on show, and taps do nothing while no VO is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{

    public class SpStageAskPanel : UIPanelBase
    {
        public UIButton adBtn;
        public UIButton skipBtn;

        public class VO
        {
            public System.Action onAd;
            public System.Action onSkip;
        }

        VO vo;

        protected override float maskAlpha => .5f;
        protected override bool isHideByMask => false;

        void On_adBtn_Tap()
        {
            vo?.onAd?.Invoke();
        }
        void On_skipBtn_Tap()
        {
            vo?.onSkip?.Invoke();
        }

        protected override void OnInit()
        {
            adBtn.AddClick(On_adBtn_Tap);
            skipBtn.AddClick(On_skipBtn_Tap);
        }
        protected override void OnShow(UISwitchEvent e)
        {
            vo = e.data as VO;
        }
        protected override void OnHide(UISwitchEvent e)
        {
            vo = null;
        }
    }
}
