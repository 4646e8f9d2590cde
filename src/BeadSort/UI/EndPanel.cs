/*
 * The end-of-stage panel. On each show it plays one DOTween sequence: after a second, a random
 * info image fades in and scales up. Then, if requested, a star flies to a given position and
 * fires onStarAdd, or otherwise the sequence waits a second. Finally the info image fades out and
 * onAnimeEnd is called. The next button is hidden on show and appears only when ShowNextBtn is
 * called, and a tap on it calls the VO's callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    public class EndPanel : UIPanelBase
    {
        public Sprite[] sps;
        public GameObject ptc;
        public Image starImg;
        public Transform starRoot;
        public Text infoTxt;
        public Image infoImg;
        Graphic infoGfc;
        public Transform infoRoot;
        public UIButton nextBtn;

        public class VO
        {
            public bool isShowFlyStar;
            public Vector3 starFlyPos;
            public TweenCallback onStarAdd;
            public TweenCallback onAnimeEnd;
            public System.Action onNextBtnTap;
        }
        VO vo;

        protected override float maskAlpha => .5f;
        protected override bool isHideByMask => false;

        protected override void OnInit()
        {
            GuideHelper.AddCanvas(starImg, 501);
            infoGfc = infoImg;
            nextBtn.AddClick(On_nextBtn_Tap);
        }
        protected override void OnShow(UISwitchEvent e)
        {
            vo = e.data as VO;
            nextBtn.gameObject.SetActive(false);

            // Giving the target the panel's own z keeps the star's world-space flight in the
            // panel's plane.
            vo.starFlyPos.z = transform.position.z;
            Anime(vo.isShowFlyStar, vo.starFlyPos);
        }

        void Anime(bool isShowFlyStar, Vector3 pos)
        {
            starImg.gameObject.SetActive(false);
            starImg.color = Color.white;
            starImg.transform.localScale = Vector3.one;
            // The star starts 1000 units below, and after it appears it rises to the centre.
            starImg.transform.localPosition = Vector3.down * 1000f;
            //---
            infoRoot.gameObject.SetActive(false);
            // Scale (0,5,0) starts the info root flat, and it then grows to full size with an
            // overshoot.
            infoRoot.localScale = Vector3.up * 5f;
            infoImg.sprite = Util.Random.List(sps);
            infoImg.SetNativeSize();
            infoGfc.color = new Color(1f, 1f, 1f, 0f);
            ptc.SetActive(true);
            var seq = DOTween.Sequence()
                .AppendInterval(1f).AppendCallback(() => infoRoot.gameObject.SetActive(true))
                .Append(infoGfc.DOFade(1f, .5f))
                .Join(infoRoot.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));

            if (isShowFlyStar)
            {
                // The star appears, rises to the centre, then flies 0.5s to pos while shrinking to
                // 0.1 and spinning two full turns. onStarAdd fires when it lands, and the star
                // then fades out and is hidden.
                seq
                    .AppendCallback(() => starImg.gameObject.SetActive(true))
                    .Append(starImg.transform.DOLocalMove(Vector3.zero, .5f).SetEase(Ease.OutBack))
                    .Append(starImg.transform.DOMove(pos, .5f).SetEase(Ease.Linear))
                    .Join(starImg.transform.DOScale(Vector3.one * .1f, .5f).SetEase(Ease.Linear))
                    .Join(starImg.transform.DOLocalRotate(Vector3.forward * 720, .5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear))
                    .AppendCallback(vo.onStarAdd)
                    .Append(starImg.DOFade(0f, .5f))
                    .Join(starImg.transform.DOScale(Vector3.one * .2f, .5f))
                    .AppendCallback(() => starImg.gameObject.SetActive(false));
            }
            else
            {
                seq
                    .AppendInterval(1f);
            }

            seq.Append(infoGfc.DOFade(0f, .5f));
            if (vo.onAnimeEnd != null)
                seq.AppendCallback(vo.onAnimeEnd);
        }

        public virtual void ShowNextBtn()
        {
            nextBtn.gameObject.SetActive(true);
        }
        void On_nextBtn_Tap()
        {
            vo.onNextBtnTap?.Invoke();
        }
        protected override void OnHide(UISwitchEvent e)
        {
            vo = null;
        }
    }
}
