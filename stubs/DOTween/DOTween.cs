// Stand-in for DOTween's entry points (DOTween, DOVirtual), tween settings and the hidden frame runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        static DOTween()
        {
            // The tween list empties when EngineHost resets, a hook the real DOTween does not
            // have. The runner is also forgotten, so the next tween creates a new one.
            EngineHost.OnReset += () =>
            {
                foreach (Tween t in tweens) t.active = false;
                tweens.Clear();
                runner = null;
            };
        }

        public static void Init() => EnsureRunner();

        public static Sequence Sequence() => Add(new Sequence());

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Add(new TweenerCore<int, int, NoOptions>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b));

        // Registers a new tween (it plays from the next runner update) and makes sure the runner exists.
        internal static T Add<T>(T t) where T : Tween
        {
            EnsureRunner();
            tweens.Add(t);
            return t;
        }

        static void EnsureRunner()
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                // A tween whose target was destroyed, or whose update throws, is killed quietly (safe mode).
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                try { t.Advance(t.position + dt); }
                catch (Exception e) { Debug.LogWarning("DOTween: tween killed after an error: " + e.Message); t.Kill(); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // Kills or completes the live top-level tweens whose target is `target`; returns how many.
        internal static int ForTarget(object target, Action<Tween> act)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { act(t); n++; }
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.Add(new TweenerCore<float, float, FloatOptions>(null, () => from, v => onVirtualUpdate(v), to, duration,
                (a, b, t) => a + (b - a) * t, null));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t.loopType);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween { if (!t.started) t.relative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}

namespace DG.Tweening.Core
{
    // The hidden runner object: advances every playing tween by the frame's time.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Only Update is used, and the frame's time is passed on unchanged; the real DOTween also
        /// advances LateUpdate and FixedUpdate tweens and applies DOTween.timeScale.
        /// </summary>
        void Update() => DOTween.Step(Time.deltaTime);
    }
}
