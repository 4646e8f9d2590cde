// Stand-in for DOTween's tween types (DG.Tweening.Tween, Tweener, Sequence, DG.Tweening.Core.TweenerCore).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal double duration;           // one loop, seconds
        internal int loops = 1;              // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal Sequence parent;

        internal bool active = true;         // false once killed (or auto-killed after completing)
        internal bool isComplete;
        internal bool startedUp;
        internal double position;           // elapsed over all loops
        internal int loop;

        internal double FullDuration
        {
            get
            {
                if (duration <= 0) return 0;
                if (loops < 0) return double.PositiveInfinity;
                return duration * loops;
            }
        }

        internal virtual bool TargetLost()
        {
            return hasTarget && target == null;
        }

        internal abstract void Startup();
        // Renders the state at a time within the current loop (already mirrored for yoyo).
        internal abstract void Render(double localTime, bool backwards);
        // A restart loop begins: sequences finish the old pass and rewind their children.
        internal virtual void OnLoopRestart() { }

        // Moves to an elapsed time over all loops and fires onComplete when the end is first reached.
        internal void Goto(double p)
        {
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            double full = FullDuration;
            if (p < 0) p = 0;
            // A hair of tolerance so rounding in sequence offsets never leaves a child unfinished.
            bool end = p >= full - 1e-7;
            int newLoop;
            double local;
            if (end)
            {
                p = full;
                newLoop = loops > 0 ? loops - 1 : loop;
                local = duration;
            }
            else
            {
                double d = duration;
                newLoop = (int)Math.Floor(p / d);
                local = p - newLoop * d;
                if (double.IsInfinity(d)) { newLoop = 0; local = p; }
                if (loops > 0 && newLoop > loops - 1) { newLoop = loops - 1; local = d; }
            }
            position = p;
            if (newLoop != loop)
            {
                if (newLoop > loop && loopType == LoopType.Restart) OnLoopRestart();
                loop = newLoop;
                if (!active) return;
            }
            bool backwards = loopType == LoopType.Yoyo && (newLoop & 1) == 1;
            if (backwards) local = duration - local;
            Render(local, backwards);
            if (!active) return;
            if (end && !isComplete)
            {
                isComplete = true;
                TweenManager.Fire(onComplete);
            }
        }

        // Back to the very beginning (used when a parent sequence restarts a loop).
        internal virtual void Rewind()
        {
            if (startedUp && (position > 0 || isComplete))
            {
                loop = 0;
                Render(0, false);
            }
            position = 0;
            loop = 0;
            isComplete = false;
        }

        internal virtual void KillChildren() { }

        internal float EaseT(float t)
        {
            return EaseEval.Evaluate(ease, easeCurve, t);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            ease = Ease.OutQuad;
        }

        internal abstract void Apply(float easedT);

        internal override void Render(double localTime, bool backwards)
        {
            float t = duration <= 0 ? 1f : (float)(localTime / duration);
            if (t < 0f) t = 0f;
            if (t > 1f) t = 1f;
            Apply(EaseT(t));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public double start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private double lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            duration = 0;
            startedUp = true;
            TweenManager.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastStart, t);
        }

        public Sequence AppendInterval(float interval)
        {
            if (interval > 0f) duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        private Sequence Insert(double at, Tween t)
        {
            if (t == null || t == this || t.parent != null) return this;
            // The child is owned by the sequence: it stops ticking on its own and takes its start
            // values when the sequence reaches it.
            TweenManager.Remove(t);
            t.parent = this;
            t.startedUp = false;
            t.position = 0;
            t.loop = 0;
            t.isComplete = false;
            items.Add(new Item { start = at, tween = t });
            lastStart = at;
            double end = at + t.FullDuration;
            if (end > duration) duration = end;
            return this;
        }

        internal override void Startup() { }

        internal override bool TargetLost()
        {
            if (base.TargetLost()) return true;
            foreach (var it in items)
            {
                if (it.tween != null && it.tween.active && !it.tween.isComplete && it.tween.TargetLost()) return true;
            }
            return false;
        }

        internal override void OnLoopRestart()
        {
            RenderAt(duration, false);
            if (active) RewindItems();
        }

        internal override void Rewind()
        {
            RewindItems();
            position = 0;
            loop = 0;
            isComplete = false;
        }

        private void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                it.fired = false;
                if (it.tween != null) it.tween.Rewind();
            }
        }

        internal override void KillChildren()
        {
            foreach (var it in items)
            {
                if (it.tween == null) continue;
                it.tween.active = false;
                it.tween.KillChildren();
            }
        }

        internal override void Render(double localTime, bool backwards)
        {
            double t = localTime;
            if (!double.IsInfinity(duration) && duration > 0)
            {
                float n = (float)(localTime / duration);
                if (n < 0f) n = 0f;
                if (n > 1f) n = 1f;
                t = n >= 1f ? duration : EaseT(n) * duration;
            }
            RenderAt(t, backwards);
        }

        private void RenderAt(double t, bool backwards)
        {
            int n = items.Count;
            // At the sequence's end every child is taken to its own end, whatever the rounding.
            bool atEnd = t >= duration - 1e-7;
            for (int k = 0; k < n && active; k++)
            {
                var it = items[backwards ? n - 1 - k : k];
                if (it.tween == null)
                {
                    if (!backwards && !it.fired && t >= it.start)
                    {
                        it.fired = true;
                        TweenManager.Fire(it.callback);
                    }
                    continue;
                }
                var c = it.tween;
                if (!c.active) continue;
                if (t < it.start)
                {
                    // Not reached yet; only a child already played (yoyo back) is put back to its start.
                    if (c.startedUp && (c.position > 0 || c.isComplete)) c.Goto(0);
                    continue;
                }
                double local = atEnd ? c.FullDuration : t - it.start;
                if (c.isComplete && local >= c.FullDuration) continue;
                c.Goto(local);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // A tween of one value through a getter/setter pair; T1 is the value, T2 the end value given.
    public class TweenerCore<T1, T2, TOptions> : Tweener where TOptions : struct
    {
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal readonly Func<T1, T2, float, T1> lerp;
        internal T1 startValue;
        internal T2 endValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> lerp, UnityEngine.Object target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.duration = duration > 0f ? duration : 0;
            if (!ReferenceEquals(target, null))
            {
                this.target = target;
                hasTarget = true;
            }
            TweenManager.Add(this);
            // A plain tween takes its start value now.
            startedUp = true;
            Startup();
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float easedT)
        {
            setter(lerp(startValue, endValue, easedT));
        }
    }
}
