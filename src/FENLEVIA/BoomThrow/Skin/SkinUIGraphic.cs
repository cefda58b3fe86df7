/*
 * Recolors any UI Graphic, such as an Image, with the first skin color, tweening when active and
 * assigning the color directly when its GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.Skin
{
    using DG.Tweening;

    public class SkinUIGraphic : SkinObject
    {
        private Graphic _graphic = null;

        public override void InitSkinObject()
        {
            _graphic = GetComponent<Graphic>();
        }

        public override void TweenColor(Color[] endColors, float changeTime)
        {
            if(!IsActive())
            {
                _graphic.color = endColors[0];
                return;
            }

            _graphic.DOColor(endColors[0], changeTime);
        }
    }
}
