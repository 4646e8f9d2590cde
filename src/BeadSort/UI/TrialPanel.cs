/*
 * Shows stage progress toward a trial as a fill bar with a percentage. Each show animates from the
 * last saved fill to the VO's target and then saves the new value. A full bar resets the saved
 * value to 0, pulses and shows the trial button. A partial bar wobbles instead. The trial button
 * runs the VO's callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    public class TrialPanel : UIPanelBase
    {
        public Image fillImg;
        public Text pcsTxt;
        public UIButton trialBtn;

        public class VO
        {
            public float pcsFrom;
            public float pcsTo;
            public System.Action onTrialBtnTap;
            public TweenCallback onAnimeEnd;
        }
        VO vo;
        protected ILocalStorage<float> lastFill;

        protected override bool useMask => false;

        protected override void OnInit()
        {
            // Saved under the class name, so the fill carries over between shows and sessions.
            lastFill = new LocalStorageFloat(nameof(TrialPanel) + ".lastFill", 0f);
            SetPcs(lastFill.Value);
            trialBtn.AddClick(On_trialBtn_Tap);
        }
        protected override void OnShow(UISwitchEvent e)
        {
            vo = e.data as VO;
            trialBtn.gameObject.SetActive(false);

            Anime(lastFill.Value, vo.pcsTo);
            // For example, a saved value of 0.4 and a target of 0.7 animate from 0.4 to 0.7 and
            // save 0.7. A target of 1 saves 0, so the next show starts empty.
            lastFill.Value = vo.pcsTo == 1f ? 0f : vo.pcsTo;
        }
        protected void Anime(float fillF, float fillT)
        {
            SetPcs(fillF);
            var seq = DOTween.Sequence().AppendInterval(.5f)
                .Append(DOTween.To(() => { return fillF; }, SetPcs, fillT, 1f))
                ;

            if (vo.pcsTo == 1f)
                seq
                    .Append(fillImg.transform.parent.DOScale(Vector3.one * 2f, .1f).SetLoops(2, LoopType.Yoyo))
                    .AppendCallback(() => trialBtn.gameObject.SetActive(true));
            else
                seq
                    .Append(fillImg.transform.parent.DOLocalRotate(Vector3.forward * 5f, .05f, RotateMode.LocalAxisAdd))
                    .Append(fillImg.transform.parent.DOLocalRotate(Vector3.forward * -5f, .1f, RotateMode.LocalAxisAdd).SetLoops(5, LoopType.Yoyo))
                    .Append(fillImg.transform.parent.DOLocalRotate(Vector3.zero, .05f, RotateMode.LocalAxisAdd))
                    ;

            if (vo.onAnimeEnd != null)
                seq.AppendCallback(vo.onAnimeEnd);
        }

        protected virtual void SetPcs(float value)
        {
            fillImg.fillAmount = value;
            // Truncates like the billboard, so 100% shows only for a value of exactly 1.
            pcsTxt.text = $"{(int)(value * 100)}%";
        }
        protected void On_trialBtn_Tap()
        {
            vo.onTrialBtnTap?.Invoke();
        }

        protected override void OnHide(UISwitchEvent e)
        {
            vo = null;
        }
    }
}
