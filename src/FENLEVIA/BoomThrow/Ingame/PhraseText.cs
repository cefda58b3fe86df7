/*
 * Shows a pooled phrase with one of several Show_N animations picked at random. The phrase stays
 * hidden at alpha 0 with its animator off; after the delay it takes the skin colour if configured
 * and becomes visible. Subclasses override the routine to start the animator. GetAnimTime tells
 * the controller how long the clip plus the delay lasts, and DeletePhrase clears the text and icon
 * before reuse.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// 여러 애니메이션 중 하나를 골라 출력해주는 클래스
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class PhraseText : MonoBehaviour
    {
        #region private members

        [SerializeField] protected CanvasGroup canvasGroup;
        [SerializeField] private bool isChangeColorBySkin;

        public Text phraseText;
        public Image iconImg;
        public Animator phraseAnimator;
        
        protected string currAnimName;
        protected float phraseDelay;

        private int _clipCount;

        #endregion

        #region initialized method

        private void Awake()
        {
            _clipCount = phraseAnimator.runtimeAnimatorController.animationClips.Length;
        }

        #endregion

        #region external call

        public void ShowPhraseText(PhraseType phraseType, string phraseText, float delay)
        {
            this.phraseText.text = phraseText;
            phraseDelay = delay;

            canvasGroup.alpha = 0;
            phraseAnimator.enabled = false;

            if (iconImg != null)
            {
                iconImg.enabled = true;
            }

            // Random.Range with ints excludes the upper bound, so 3 clips give Show_0, Show_1 or
            // Show_2.
            currAnimName = "Show_" + Random.Range(0, _clipCount);

            // Stopping earlier routines keeps a reused phrase from running a fade-in still pending
            // from its previous delay.
            StopAllCoroutines();
            StartCoroutine(ShowPraseTextRoutine());
        }

        public void ShowPhraseText(PhraseType phraseType, string phraseText, Vector2 spawnPos, float delay)
        {
            this.transform.localPosition = spawnPos;
            ShowPhraseText(phraseType, phraseText, delay);
        }

        protected virtual IEnumerator ShowPraseTextRoutine()
        {
            yield return new WaitForSeconds(phraseDelay);

            if (isChangeColorBySkin)
            {
                phraseText.color = Singleton<SkinManager>.Instance.GetCurrSkinColor(SkinType.PhraseColor);
            }

            canvasGroup.alpha = 1;
        }

        public virtual void DeletePhrase()
        {
            phraseAnimator.enabled = false;
            this.phraseText.text = string.Empty;

            if (iconImg != null)
            {
                iconImg.enabled = false;
            }
        }

        public float GetAnimTime()
        {
            var clips = phraseAnimator.runtimeAnimatorController;
            foreach (var animClip in clips.animationClips)
            {
                if (animClip.name == currAnimName)
                {
                    return animClip.length + phraseDelay;
                }
            }

            // If no clip has that name, 0 is returned and the delay is not added.
            return 0;
        }

        #endregion
    }
}
