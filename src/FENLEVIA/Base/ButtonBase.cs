/*
 * Adds press feedback to a Button: an interactable press shrinks graphicTrs to 0.8 scale and the
 * release restores it, and every interactable release plays the click sound. isPressed records
 * whether the pointer is held; isPlayButtonClickSound records whether it is over the button while
 * held.
 */
using FENLEVIA.BoomThrow.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using FENLEVIA.Util;

namespace FENLEVIA.Base
{
    [RequireComponent(typeof(Button))]
    public class ButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler,
        IPointerEnterHandler
    {
        [SerializeField] protected Transform graphicTrs;

        private bool isPressed;
        private bool isPlayButtonClickSound;

        [SerializeField] protected bool isButtonAnimation = true;
        protected Button button;

        private void Awake()
        {
            // RequireComponent guarantees the Button exists when it is cached here.
            button = GetComponent<Button>();
        }

        #region Event Handlers Methods

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!button.interactable)
            {
                return;
            }

            isPressed = true;
            isPlayButtonClickSound = true;

            if (isButtonAnimation)
            {
                PlayButtonAni(true);
            }
        }

        /// <summary>
        /// The sound plays on any interactable release, whether or not the pointer is still over
        /// the button.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!button.interactable)
            {
                return;
            }

            isPressed = false;

            if (isButtonAnimation)
            {
                PlayButtonAni(false);
            }

            SoundManager.Instance.PlayEffect(EffectSound.ButtonClick);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Enter and exit only matter while pressed.
            if (!isPressed)
            {
                return;
            }

            isPlayButtonClickSound = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!isPressed)
            {
                return;
            }

            isPlayButtonClickSound = false;
        }

        #endregion

        private void PlayButtonAni(bool isDown)
        {
            // DOComplete jumps any running tweens on graphicTrs to their end, so they can't
            // overwrite the scale set below.
            graphicTrs.DOComplete();

            if (isDown)
            {
                graphicTrs.localScale = new Vector2(0.8f,0.8f);
            }
            else
            {
                graphicTrs.localScale = Vector3.one;
            }
        }
        
    }
}
