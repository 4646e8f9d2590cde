// Stand-in for DOTween's entry points (DG.Tweening.DOTween, enums, callbacks) and its hidden update runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's eases exist here; DOTween also has many others, such as InSine,
    /// InOutQuad and OutElastic. Any value EaseEval does not know falls back to OutQuad, which is
    /// also DOTween's default ease.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    /// <summary>
    /// DOTween's RotateMode also has FastBeyond360 and WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode
    {
        // Straight to the target rotation, the short way round.
        Fast,
        // Adds the given Euler amount around the local axes.
        LocalAxisAdd,
    }

    /// <summary>
    /// This stub offers only Sequence and a float To. DOTween's class also has Init, Kill, KillAll,
    /// other To overloads and global settings.
    /// </summary>
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Lerp.Float, null);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Keeps the list of playing top-level tweens and advances them from the runner's Update.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenComponent runner;

        static TweenManager()
        {
            EngineHost.OnReset += Clear;
        }

        internal static void Add(Tween t)
        {
            EnsureRunner();
            if (!tweens.Contains(t)) tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        private static void EnsureRunner()
        {
            if (!runner)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Update(float dt)
        {
            if (tweens.Count == 0) return;
            // Callbacks may create or kill tweens: work on a snapshot; new ones start next frame.
            var snapshot = tweens.ToArray();
            foreach (var t in snapshot)
            {
                if (!t.active || t.parent != null) continue;
                if (t.TargetLost())
                {
                    t.active = false;
                    tweens.Remove(t);
                    continue;
                }
                t.position += dt;
                t.Goto(t.position);
                if (t.isComplete || !t.active)
                {
                    t.active = false;
                    tweens.Remove(t);
                }
            }
        }

        private static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try
            {
                cb();
            }
            catch (Exception e)
            {
                // As DOTween's safe mode: an error inside a callback is logged, the tweens go on.
                Debug.LogWarning("[DOTween] An error inside a tween callback was taken care of: " + e);
            }
        }
    }

    // The hidden runner on the "[DOTween]" object.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween here advances in Update by the scaled Time.deltaTime. DOTween can also
        /// update tweens in LateUpdate, in FixedUpdate or manually, and on unscaled time.
        /// </summary>
        private void Update()
        {
            if (TweenManager.runner != this) return;
            TweenManager.Update(Time.deltaTime);
        }
    }

    // Interpolations (unclamped, so overshooting eases work).
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 Vector(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Color(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static Quaternion AxisAdd(Quaternion start, Vector3 euler, float t)
        {
            return start * Quaternion.Euler(new Vector3(euler.x * t, euler.y * t, euler.z * t));
        }

        internal static Quaternion ToEuler(Quaternion start, Vector3 euler, float t)
        {
            return Slerp(start, Quaternion.Euler(euler), t);
        }

        // Unclamped spherical interpolation along the shorter arc.
        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            if (dot < 0) { dot = -dot; bx = -bx; by = -by; bz = -bz; bw = -bw; }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(Math.Min(1.0, dot));
                double sin = Math.Sin(theta);
                wa = Math.Sin((1 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            double x = wa * a.x + wb * bx, y = wa * a.y + wb * by, z = wa * a.z + wb * bz, w = wa * a.w + wb * bw;
            double len = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (len < 1e-9) return a;
            return new Quaternion((float)(x / len), (float)(y / len), (float)(z / len), (float)(w / len));
        }
    }

    // Ease formulas over normalized time.
    internal static class EaseEval
    {
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                    }
                case Ease.OutQuad:
                default:
                    return -t * (t - 2f);
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Option markers naming the kind of value a TweenerCore animates.
    public struct FloatOptions { }
    /// <summary>
    /// These option structs, like FloatOptions, are empty in this stub, unlike DOTween's, which
    /// hold settings such as snapping, axis constraints or alpha-only.
    /// </summary>
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}
