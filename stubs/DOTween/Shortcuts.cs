// Stand-in for DOTween's extension methods: shortcuts (DOMove, DOFade, ...), settings (SetEase, SetLoops, OnComplete) and controls (Kill, IsActive, IsComplete).
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(
                () => target.position, v => target.position = v, endValue, duration, Lerp.Vector, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(
                () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.Vector, target);
        }

        // Only the one axis is animated; the others stay free.
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(
                () => target.localPosition.x,
                v => { var p = target.localPosition; p.x = v; target.localPosition = p; },
                endValue, duration, Lerp.Float, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(
                () => target.localPosition.y,
                v => { var p = target.localPosition; p.y = v; target.localPosition = p; },
                endValue, duration, Lerp.Float, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(
                () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vector, target);
        }

        // Fast: to the Euler rotation endValue; LocalAxisAdd: endValue degrees added around the local axes.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(
                () => target.localRotation, q => target.localRotation = q, endValue, duration,
                mode == RotateMode.LocalAxisAdd ? Lerp.AxisAdd : Lerp.ToEuler, target);
        }

        // Alpha only; the colour channels stay as they are.
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(
                () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; },
                endValue, duration, Lerp.Float, target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(
                () => target.color, c => target.color = c, endValue, duration, Lerp.Color, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(
                () => target.value, v => target.value = v, endValue, duration, Lerp.Float, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null) return t;
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        // The curve maps normalized time to the interpolation factor (values outside 0..1 overshoot).
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            if (t == null) return t;
            t.easeCurve = curve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        // Replaces onComplete (as setting the field does).
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null) return t;
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is; with complete, jumps to its end first (callbacks fire).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && !t.isComplete && !double.IsInfinity(t.FullDuration)) t.Goto(t.FullDuration);
            t.active = false;
            t.KillChildren();
            TweenManager.Remove(t);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.isComplete;
        }
    }
}
