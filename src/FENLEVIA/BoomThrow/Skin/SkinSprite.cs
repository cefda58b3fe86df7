/*
 * Recolors a SpriteRenderer with slot 0 of the skin colors, tweening over changeTime when its own
 * GameObject is active and assigning the color directly when it is not.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Skin
{
    using DG.Tweening;

    [RequireComponent(typeof(SpriteRenderer))]
    public class SkinSprite : SkinObject
    {
        private SpriteRenderer _spriteRenderer;

        public override void InitSkinObject()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public override void TweenColor(Color[] endColors, float changeTime)
        {
            if (!IsActive())
            {
                _spriteRenderer.color = endColors[0];
                return;
            }

            _spriteRenderer.DOColor(endColors[0], changeTime);
        }
    }
}
