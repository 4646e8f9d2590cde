/*
 * A trial panel that uses its own saved fill key and per-level frame art and mirrors the fill onto
 * a slider. When the target fill is full it adds a light behind that grows and spins without end.
 * The base class runs the fill animation and the trial button, and this class kills the light
 * tween on hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BeadSort.UI
{
    public class FkbzTrialPanel : TrialPanel
    {
        public Sprite[] sps;
        public Image frameImg;
        public Image lightImg;
        public Slider pcsSld;

        /// <summary>
        /// e.data must be this derived VO, since both this OnShow and the base's cast read the same
        /// object.
        /// </summary>
        public new class VO : TrialPanel.VO
        {
            public int lvIndex;
        }
        VO vo;
        Tween tw;

        protected override bool useMask => false;

        protected override void OnInit()
        {
            lightImg.gameObject.SetActive(false);
            base.OnInit();
            // This replaces the storage the base OnInit just made, so this panel's progress is
            // saved apart from a plain TrialPanel's.
            lastFill = new LocalStorageFloat(nameof(FkbzTrialPanel) + ".lastFill", 0f);
            SetPcs(lastFill.Value);
        }
        protected override void OnShow(UISwitchEvent e)
        {
            vo = e.data as VO;

            // The frame and fill share the sprite for the level, so lvIndex must be a valid index
            // into sps.
            frameImg.sprite = fillImg.sprite = sps[vo.lvIndex];
            frameImg.SetNativeSize();
            fillImg.SetNativeSize();

            base.OnShow(e);
            if (vo.pcsTo == 1f)
                LightAnime();
        }
        protected override void SetPcs(float value)
        {
            // Because the base animation calls this override, every step of the fill also moves
            // the slider.
            base.SetPcs(value);
            pcsSld.value = value;
        }
        protected void LightAnime()
        {
            lightImg.gameObject.SetActive(true);
            lightImg.transform.localScale = Vector3.zero;
            // After 2s the light grows to full size over 2s while it turns once every 10s without
            // end, so the tween must be killed on hide.
            tw = DOTween.Sequence().AppendInterval(2f)
                .Append(lightImg.transform.DOLocalRotate(Vector3.forward * 360f, 10f, RotateMode.LocalAxisAdd).SetLoops(-1))
                .Join(lightImg.transform.DOScale(Vector3.one, 2f))
                ;
        }

        protected override void OnHide(UISwitchEvent e)
        {
            vo = null;
            if (tw != null)
            {
                tw.Kill();
                tw = null;
                lightImg.gameObject.SetActive(false);
            }
            base.OnHide(e);
        }

    }
}
