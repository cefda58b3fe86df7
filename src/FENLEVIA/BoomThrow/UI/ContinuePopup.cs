/*
 * Timed offer to continue a lost game by watching a rewarded ad. ShowPopup resets the timer and
 * the fill bar, waits for the base show, then starts a coroutine that drains the bar each frame.
 * When time runs out, or on back or close, OnEndTimer hides the popup and ends the game. The ad
 * button only stops the timer and asks for the ad, leaving the popup open.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class ContinuePopup : PopupBase
    {
        [SerializeField] Image _countFillImage;

        float _continueAvailableTime;

        float _currTime;

        Coroutine _timerCoroutine;

        protected override void PopupPreInit ()
        {
            base.PopupPreInit();

            // Read once at pre-init; it must be above zero because it divides the fill amount.
            _continueAvailableTime = SdbInstance<CommonSetting>.Get().continueAvailableTime;
        }

        public override IEnumerator ShowPopup()
        {
            // The countdown starts only after the show animation, so the full duration is counted
            // from the moment the popup is fully shown.
            _currTime = _continueAvailableTime;
            _countFillImage.fillAmount = 1f;

            yield return base.ShowPopup();

            _timerCoroutine = StartCoroutine(UpdateTimer());
        }

        public IEnumerator UpdateTimer()
        {
            while(_currTime > 0f)
            {
                _currTime -= Time.deltaTime;
                // Fill runs from 1 to 0: with 5 s, after 2 s it is 3 / 5 = 0.6. The last frame can
                // push _currTime below zero, and Image clamps the fill to 0.
                _countFillImage.fillAmount = _currTime / _continueAvailableTime;
                
                yield return null;
            }

            OnEndTimer();
        }

        public void OnEndTimer()
        {
            if (_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);

            // Clearing the handle means a later ad press or a second end call has no coroutine to
            // stop.
            _timerCoroutine = null;

            PopupManager.Instance.PopHidePopup();
            IngameController.Instance.OnEndedGame();
        }

        public void OnPressedAdContinueButton()
        {
            if (_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;

            // The timer stays stopped whatever the ad result; what follows is left to AdManager.
            AdManager.Instance.ShowRewardVideo(RewardType.continueReward);
        }

        #region !- - Input Functions
        public override void OnPressedBackKey ()
        {
            OnEndTimer();
        }

        public override void OnPressedCloseButton ()
        {
            OnEndTimer();
        }
        #endregion
    }
}
