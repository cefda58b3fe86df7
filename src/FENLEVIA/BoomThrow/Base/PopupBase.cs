/*
 * Gives popups a shared lifecycle. PreInit activates the GameObject but hides its canvas group.
 * ShowPopup is a coroutine that brings the popup to the front and plays an entry tween chosen by
 * popupShowType, and HidePopup hides it again. isShown turns false before hiding and true only
 * after the show tween has finished. The back key and the close button both go through
 * PopupManager to hide the top popup.
 */
using System.Collections;
using DG.Tweening;
using FENLEVIA.BoomThrow.UI;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public class PopupBase : CanvasRootObject
    {
        public PopupShowType popupShowType;
        public bool isShown { get; protected set; }

        /// <summary>
        /// Leaves the GameObject active but hidden through the canvas group, then calls the
        /// PopupPreInit hook so subclasses can add setup.
        /// </summary>
        public virtual void PreInit()
        {
            isShown = false;
            gameObject.SetActive(true);

            SetActiveCanvasGroup(false);
            PopupPreInit();
        }

        protected virtual void PopupPreInit()
        {
        }

        public virtual IEnumerator ShowPopup()
        {
            // Drawn last among its siblings, so it renders above earlier popups under the same
            // parent.
            transform.SetAsLastSibling();
            switch (popupShowType)
            {
                case PopupShowType.Common:
                    SetActiveCanvasGroup(true);

                    transform.localScale = Vector3.one;
                    yield return transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 8, 0.5f)
                        .WaitForCompletion();
                    break;

                case PopupShowType.ScaleUp:
                    // Scale is zeroed before the canvas group shows, so the popup never appears at
                    // full size before it grows.
                    transform.localScale = Vector3.zero;
                    SetActiveCanvasGroup(true);
                    yield return transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
                    break;
            }

            // Reset after either tween, and for any other popupShowType, so the popup always ends
            // at scale one.
            transform.localScale = Vector3.one;
            isShown = true;
        }

        public virtual IEnumerator HidePopup()
        {
            isShown = false;
            SetActiveCanvasGroup(false);
            yield break;
        }

        public virtual void OnPressedBackKey()
        {
            PopupManager.Instance.PopHidePopup();
        }

        public virtual void OnPressedCloseButton()
        {
            PopupManager.Instance.PopHidePopup();
        }
    }
}
