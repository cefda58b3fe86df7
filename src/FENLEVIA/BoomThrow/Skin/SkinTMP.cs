/*
 * Recolors a TextMeshPro text with the first skin color, tweening while its GameObject is active
 * and setting the color immediately otherwise.
 */
using UnityEngine;
using TMPro;

namespace FENLEVIA.BoomThrow.Skin
{
    using DG.Tweening;

    public class SkinTMP : SkinObject
    {
        private TMP_Text _tmpText = null;

        public override void InitSkinObject()
        {
            _tmpText = GetComponent<TMP_Text>();
        }

        public override void TweenColor(Color[] endColors, float changeTime)
        {
            if(!IsActive())
            {
                _tmpText.color = endColors[0];
                return;
            }

            _tmpText.DOColor(endColors[0], changeTime);
        }
    }
}
