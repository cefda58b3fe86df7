/*
 * Tweens every SpriteRenderer on a GameObject and its children to a target color or alpha over a
 * given time with DOTween. includeInactive decides whether renderers on inactive children are
 * included.
 */
using UnityEngine;
using DG.Tweening;

namespace FENLEVIA.BoomThrow.Extensions
{
    public static class GameObjectExtensions
    {
        public static void DoColorForChild(this GameObject gameObject, Color targetColor, float time,
            bool includeInactive)
        {
            var spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(includeInactive);
            foreach (var t in spriteRenderers)
            {
                t.DOColor(targetColor, time);
            }
        }

        public static void DoFadeForChild(this GameObject gameObject, float fade, float time,
            bool includeInactive)
        {
            var spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(includeInactive);
            foreach (var t in spriteRenderers)
            {
                t.DOFade(fade, time);
            }
        }
    }
}
