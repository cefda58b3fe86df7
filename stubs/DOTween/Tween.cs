// Stand-in for DOTween's tween types: Tween, Tweener, TweenerCore, Sequence, eases and loops.
// A tween is driven by its position in seconds (delay included); the runner in DOTween.cs advances it each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo }

    // Kept in families of three (In, Out, InOut) so the curve is worked out from the position.
    public enum Ease
    {
        /// <summary>
        /// Unlike DOTween's Ease, this enum has no Elastic or Flash eases, so every member after
        /// InOutCirc has a different number here than in the library.
        /// </summary>
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    internal static class Eases
    {
        public static float Evaluate(Ease e, float t, float s)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (e == Ease.Linear) return t;
            if (e == Ease.Unset) e = Ease.OutQuad;
            int family = (e - Ease.InSine) / 3, kind = (e - Ease.InSine) % 3;
            if (e == Ease.InOutBack) s *= 1.525f;
            if (kind == 0) return In(family, t, s);
            if (kind == 1) return 1 - In(family, 1 - t, s);
            return t < 0.5f ? In(family, 2 * t, s) / 2 : 1 - In(family, 2 - 2 * t, s) / 2;
        }

        static float In(int family, float t, float s)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 5: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1 - (float)Math.Sqrt(1 - t * t);
                case 7: return t * t * ((s + 1) * t - s);
                case 8: return 1 - OutBounce(1 - t);
                default: return (float)Math.Pow(t, family + 1);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public abstract class Tween
    {
        internal float delay, duration, overshoot = 1.70158f, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, completed, active = true, isPlaying = true, autoKill = true;
        internal object target;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal float Full => delay + (loops < 0 ? float.PositiveInfinity : duration * loops);
        internal virtual void Startup() { }
        // Sets the state at fraction `frac` (0..1, not yet eased) of loop number `loop`.
        internal abstract void Apply(float frac, int loop);

        internal void Goto(float pos)
        {
            if (pos == position && started) return;
            bool back = pos < position;
            position = pos;
            if (pos < delay)
            {
                if (back && started) { Apply(0, 0); completed = false; }
                return;
            }
            if (!started) { started = true; Startup(); }
            float t = pos - delay;
            bool done = duration <= 0 || (loops >= 0 && t >= duration * loops);
            int loop;
            float frac;
            if (done) { loop = Math.Max(loops, 1) - 1; frac = 1; }
            else { loop = (int)(t / duration); frac = t / duration - loop; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1 - frac;
            Apply(frac, loop);
            if (!done) completed = false;
            else if (!completed) { completed = true; onComplete?.Invoke(); }
        }

        // Moves a top-level tween; a completed one stops and, by default, is killed.
        internal void Advance(float pos)
        {
            Goto(pos);
            if (!completed) return;
            isPlaying = false;
            if (autoKill) Kill();
        }

        /// <summary>
        /// In DOTween, Play and Pause are extension methods that return the tween so calls can be
        /// chained; here they return nothing.
        /// </summary>
        public void Play() { if (active) isPlaying = true; }
        public void Pause() { isPlaying = false; }

        /// <summary>
        /// DOTween's Rewind takes an includeDelay argument; this stub has no such argument and
        /// always goes back to position zero.
        /// </summary>
        public void Rewind()
        {
            if (!active) return;
            if (started) Apply(0, 0);
            position = 0;
            completed = isPlaying = false;
        }

        public void Restart()
        {
            Rewind();
            Play();
        }

        // Tweens that loop forever can't be completed.
        public void Complete()
        {
            if (active && parent == null && loops >= 0) Advance(Full);
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = isPlaying = false;
            (this as Sequence)?.KillChildren();
        }

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween t) { tween = t; }
            public override bool keepWaiting => tween.active && !tween.completed;
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float lastTime;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        /// <summary>
        /// DOTween's Sequence also has Join, Insert, Prepend and interval and callback helpers;
        /// this stub can only append, each tween starting where the previous one ends.
        /// </summary>
        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            t.isPlaying = false;
            if (t.loops < 0) t.loops = 1;
            children.Add(t);
            starts.Add(duration);
            duration += t.Full;
            return this;
        }

        internal override void Apply(float frac, int loop)
        {
            if (loop > lastLoop)
            {
                // Finish the loop that ended, then (Restart) put every child back to its start.
                Drive(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0 : duration);
                if (loopType == LoopType.Restart) Drive(0);
            }
            lastLoop = loop;
            Drive(Eases.Evaluate(ease, frac, overshoot) * duration);
        }

        // Puts every child at sequence time `time`; going backwards they are visited last to first.
        void Drive(float time)
        {
            bool back = time <= lastTime;
            lastTime = time;
            int n = children.Count;
            for (int k = 0; k < n; k++)
            {
                int i = back ? n - 1 - k : k;
                Tween c = children[i];
                float local = time - starts[i];
                if (!c.started && (back || local < 0)) continue;
                c.Goto(Math.Clamp(local, 0, c.Full));
            }
        }

        internal void KillChildren()
        {
            foreach (Tween c in children) c.active = false;
        }
    }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2, float, T1> evaluate;
        readonly Func<T1, T2, T2> add;
        T1 startValue;
        T2 endValue;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> evaluate, Func<T1, T2, T2> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
            this.add = add;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (relative && add != null) endValue = add(startValue, endValue);
        }

        internal override void Apply(float frac, int loop) =>
            setter(evaluate(startValue, endValue, Eases.Evaluate(ease, frac, overshoot)));
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
