/*
 * Shows or hides a UI root through its CanvasGroup, either at once or with a DOTween fade.
 */
using UnityEngine;
using DG.Tweening;

namespace FENLEVIA.BoomThrow.Base
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasRootObject : MonoBehaviour
    {
        protected CanvasGroup group;

        protected virtual void Awake()
        {
            group = GetComponent<CanvasGroup>();
        }

        public void SetActiveCanvasGroup(bool enable, float fadeTime = 0)
        {
            // Killing a running fade lets the latest call win. interactable and blocksRaycasts
            // change at once even during a fade, so input stops as soon as a fade-out starts.
            group.DOKill();
            group.interactable = enable;

            if (fadeTime == 0)
            {
                group.alpha = enable ? 1 : 0;
            }
            else
            {
                group.DOFade(enable ? 1 : 0, fadeTime);
            }

            group.blocksRaycasts = enable;
        }
    }
}
