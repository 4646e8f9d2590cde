/*
 * Fades a full-screen image with DOTween, driven by the VO passed on show. AutoFade fades in and
 * then straight back out. FadeIn fires onFadeIn and then hands FadeOut to onFade, so the caller
 * decides when to fade back. FadeOut fades out at once. The panel hides itself once a fade-out
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class FadePanel : UIPanelBase {
    public Image img;

    FadePanel.VO vo;

    protected override bool useMask { get { return false; } }

    protected override void OnInit() {
        // Starts fully transparent, so the first fade-in tweens alpha from 0 to 1.
        Color c = img.color;
        c.a = 0;
        img.color = c;
    }

    protected override void OnShow(UISwitchEvent e) {
        vo = e.data as VO;
        switch(vo.type) {
            case VO.Type.AutoFade:
            case VO.Type.FadeIn: {
                    FadeIn();
                } break;
            case VO.Type.FadeOut: {
                    FadeOut();
                } break;
        }
    }

    void FadeIn() {
        // Each leg takes vo.duration seconds, 0.25 unless the VO sets another value.
        img.DOFade(1, vo.duration).onComplete = OnFadeIn;
    }

    void OnFadeIn() {
        vo?.onFadeIn?.Invoke();
        switch(vo.type) {
            case VO.Type.AutoFade: {
                    FadeOut();
                } break;
            default: {
                    // The caller receives FadeOut and must invoke it to finish; if onFade is null,
                    // a FadeIn panel stays opaque and shown.
                    vo.onFade?.Invoke(FadeOut);
                } break;
        }
    }

    void FadeOut() {
        img.DOFade(0, vo.duration).onComplete = OnFadeOut;
    }

    void OnFadeOut() {
        vo.onFadeOut?.Invoke();
        // Cleared before HideSelf, so the VO does not outlive this fade.
        vo = null;
        HideSelf();
    }

    public class VO {
        public enum Type {
            AutoFade,
            FadeIn,
            FadeOut,
        }

        public Type type;
        public Action onFadeIn;
        public Action onFadeOut;
        public Action<Action> onFade;
        public float duration = 0.25f;
    }
}
