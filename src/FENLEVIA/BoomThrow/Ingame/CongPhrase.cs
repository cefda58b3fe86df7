/*
 * Extends the base phrase reveal so that, once the delayed fade-in ends, the animator is switched
 * on and plays the chosen clip from its start.
 */
using System.Collections;
using DG.Tweening;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class CongPhrase : PhraseText
    {
        protected override IEnumerator ShowPraseTextRoutine()
        {
            yield return base.ShowPraseTextRoutine();

            phraseAnimator.enabled = true;
            phraseAnimator.Play(currAnimName, 0, 0);
        }
    }
}
