// Stand-in for DOTween Pro's DOTweenAnimation: a component that plays one tween configured in its fields
// (on `target`, else on its own transform or its own CanvasGroup / Graphic / SpriteRenderer).
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Only eight types. DOTween Pro's list also has Move, the rotations, the shakes and more, so
    /// the numbers behind these values do not match Pro's.
    /// </summary>
    public enum DOTweenAnimationType { None, LocalMove, Scale, Color, Fade, PunchPosition, PunchRotation, PunchScale }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative, autoPlay = true, autoKill = true;
        public float endValueFloat;        // Scale (uniform), Fade
        public Vector3 endValueV3;         // LocalMove, punches
        public Color endValueColor = Color.white;
        public int optionalInt0 = 10;      // punch vibrato
        public float optionalFloat0 = 1;   // punch elasticity

        Tween _tween;

        void Awake()
        {
            if (_tween == null) CreateTween();
        }

        void OnDestroy() => _tween?.Kill();

        public void CreateTween()
        {
            Transform tr = target != null ? target.transform : transform;
            Component look = target != null && !(target is Transform) ? target : null;
            if (look == null)
                foreach (Component c in GetComponents<Component>())
                    if (c is CanvasGroup || c is Graphic || c is SpriteRenderer) { look = c; break; }
            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove:
                    t = ShortcutExtensions.VectorTo(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration); break;
                case DOTweenAnimationType.Scale:
                    t = tr.DOScale(endValueFloat, duration); break;
                case DOTweenAnimationType.PunchPosition:
                    t = ShortcutExtensions.Punch(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration, optionalInt0, optionalFloat0); break;
                case DOTweenAnimationType.PunchRotation:
                    t = tr.DOPunchRotation(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case DOTweenAnimationType.PunchScale:
                    t = tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case DOTweenAnimationType.Fade:
                    if (look is CanvasGroup g) t = g.DOFade(endValueFloat, duration);
                    else if (look is SpriteRenderer r) t = r.DOFade(endValueFloat, duration);
                    else if (look is Graphic gr)
                        t = ShortcutExtensions.FloatTo(gr, () => gr.color.a, a => { Color k = gr.color; k.a = a; gr.color = k; }, endValueFloat, duration);
                    break;
                case DOTweenAnimationType.Color:
                    if (look is SpriteRenderer sr) t = sr.DOColor(endValueColor, duration);
                    else if (look is Graphic gc) t = gc.DOColor(endValueColor, duration);
                    break;
            }
            if (t == null) return;
            t.SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType);
            if (isRelative) t.SetRelative();
            t.autoKill = autoKill;
            if (!autoPlay) t.Pause();
            _tween = t;
        }

        void Ensure()
        {
            if (_tween == null || !_tween.active) CreateTween();
        }

        public void DOPlay()
        {
            Ensure();
            _tween?.Play();
        }

        public void DORestart()
        {
            Ensure();
            _tween?.Restart();
        }

        public void DORewind() => _tween?.Rewind();
    }
}
