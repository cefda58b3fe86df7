/*
 * Shows a popup by playing the In state from its start, keeping the panel transparent for one
 * frame, then disabling the animator after the state's length.
 */
using System.Collections;
using FENLEVIA.BoomThrow.Base;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public class AnimationPopup : PopupBase
    {
        [SerializeField] private Animator _popupAnimator;
        [SerializeField] private CanvasGroup _animationPannel;

        [SerializeField] private string _animationIn = "In";

        public override IEnumerator ShowPopup()
        {
            _animationPannel.alpha = 0;
            // The base show runs as its own coroutine, in parallel, and is not awaited.
            StartCoroutine(base.ShowPopup());

            _popupAnimator.enabled = true;
            _popupAnimator.Play(_animationIn, -1, 0);
            // Play takes effect on the next animator update, so the length is read after this
            // frame.
            yield return null;

            _animationPannel.alpha = 1;


            yield return new WaitForSeconds(_popupAnimator.GetCurrentAnimatorStateInfo(0).length);

            _popupAnimator.enabled = false;
        }
    }
}
