/*
 * Shows the combo label on a canvas group. ShowCombo sets the text, fades the label in only when
 * it is hidden, and punches its scale. HideCombo fades it out. It also declares string constants
 * for boom events.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class ComboObject : CanvasRootObject, MPPreInit
    {
        [SerializeField]
        private Text _comboText;

        private bool _isShown;

        public void PreInit()
        {
            SetActiveCanvasGroup(false, 0);
        }

        public void ShowCombo(string comboText)
        {
            _comboText.text = comboText;
            if (!_isShown)
                SetActiveCanvasGroup(true, 0.3f);
            // Completing the previous punch first keeps quick successive combos from stacking
            // scale tweens.
            transform.DOComplete();
            transform.DOPunchScale(new Vector3(0.5f, 0.5f), 0.2f, 2, 0.5f);
            _isShown = true;
        }

        public void HideCombo()
        {
            SetActiveCanvasGroup(false, 0.4f);
            _isShown = false;
        }
    }

    public static class EventString
    {
        public static string sucessBoom = "SucessBoom";
        public static string destoryBoom = "DestoryBoom";
        public static string failBoom = "FailBoom";
    }
}
