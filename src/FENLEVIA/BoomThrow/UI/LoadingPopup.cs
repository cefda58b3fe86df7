/*
 * Replaces the show with an instant one: it moves to the front of its siblings, sets full alpha at
 * once, resets the scale and marks itself shown, with no animation.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using UnityEngine;

namespace FENLEVIA.BoomThrow.UI
{
    public class LoadingPopup : PopupBase
    {
        public override IEnumerator ShowPopup()
        {
            transform.SetAsLastSibling();

            SetActiveCanvasGroup(true, 0f);
            transform.localScale = Vector3.one;

            isShown = true;

            yield break;
        }
    }
}
