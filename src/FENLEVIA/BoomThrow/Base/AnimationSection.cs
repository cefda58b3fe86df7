/*
 * Plays the In state from its start when the section is shown, then disables the animator once the
 * clip has finished.
 */
using System.Collections;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public class AnimationSection : SectionBase
    {
        [SerializeField] protected Animator sectionAnimator;
        [SerializeField] private string _animationIn = "In";

        public override IEnumerator ShowSection()
        {
            sectionAnimator.enabled = true;
            sectionAnimator.Play(_animationIn, -1, 0);

            // The clip wait starts only after the base show ends, so the total time is the base
            // time plus the clip length.
            yield return base.ShowSection();
            yield return null;
            yield return new WaitForSeconds(sectionAnimator.GetCurrentAnimatorStateInfo(0).length);

            sectionAnimator.enabled = false;
        }
    }
}
