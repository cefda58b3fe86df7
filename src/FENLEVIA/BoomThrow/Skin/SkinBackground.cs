/*
 * Applies skin colors to a gradient background by tweening the "_TopColor" and "_BottomColor"
 * properties of the sprite's material over changeTime.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Skin
{
    using DG.Tweening;

    public class SkinBackground : SkinObject
    {
        private SpriteRenderer _spriteRenderer = null;
        private Material _material = null;

        public override void InitSkinObject()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            // Reading material gives this renderer its own material instance, so the tweens leave
            // other renderers untouched.
            _material = _spriteRenderer.material;
        }

        public override void TweenColor(Color[] endColors, float changeTime)
        {
            _material.DOColor(endColors[0], "_TopColor", changeTime);
            _material.DOColor(endColors[1], "_BottomColor", changeTime);
        }
    }
}
