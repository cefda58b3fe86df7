// Stand-in for DOTween's shortcut extensions on engine objects (Transform, RectTransform, CanvasGroup,
// SpriteRenderer, Material, UI Graphic and so TextMeshPro text). Each tween's target is the object it is called on.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener FloatTo(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            DOTween.Add(new TweenerCore<float, float, FloatOptions>(target, get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b));

        internal static Tweener VectorTo(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b));

        internal static Tweener ColorTo(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration) =>
            DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(target, get, set, end, duration, UnityEngine.Color.LerpUnclamped, (a, b) => a + b));

        // Springs away from the start by `punch` and back, swinging vibrato+1 half-waves that die out;
        // the swings to the other side are scaled by elasticity (0: none, 1: full).
        internal static Tweener Punch(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity) =>
            DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, get, set, punch, duration, (a, p, t) =>
            {
                float g = (float)Math.Sin(Math.PI * (vibrato + 1) * t) * (1 - t);
                return a + p * (g < 0 ? g * elasticity : g);
            }, null)).SetEase(Ease.Linear);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            FloatTo(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            FloatTo(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) =>
            FloatTo(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);

        /// <summary>
        /// DOTween also has a DOScale that takes a Vector3 end value; this stub takes only a float,
        /// used for all three axes.
        /// </summary>
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            VectorTo(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, vibrato, elasticity);

        // Jumps between random points within +-strength of the start (vibrato points a second), shrinking
        // towards the end and finishing back at the start.
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10)
        {
            // Unlike DOTween's DOShakePosition, this stub has no randomness, snapping or fadeOut
            // arguments, and the shake always dies out towards the end.
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
                points[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y,
                    UnityEngine.Random.Range(-1f, 1f) * strength.z) * (1 - (float)i / n);
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(t, () => t.position, v => t.position = v, strength, duration,
                (a, s, f) =>
                {
                    float x = f * n;
                    int i = Math.Min((int)x, n - 1);
                    return a + Vector3.LerpUnclamped(points[i], points[i + 1], x - i);
                }, null)).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            FloatTo(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            FloatTo(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            ColorTo(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            ColorTo(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOColor(this Material m, Color endValue, string property, float duration) =>
            ColorTo(m, () => m.GetColor(property), c => m.SetColor(property, c), endValue, duration);

        public static int DOComplete(this Component target) => DOTween.ForTarget(target, t => t.Complete());
        /// <summary>
        /// DOTween's DOKill also takes a complete flag that completes the tweens before killing
        /// them; this stub has no such flag and only kills.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.ForTarget(target, t => t.Kill());
    }
}
