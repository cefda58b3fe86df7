/*
 * Continue prompt with a countdown: a fill image drains over the configured continue time. When
 * the time runs out, the game is ended and the in-game scene moves to results. Pressing the
 * ad-continue button stops the countdown and resumes play instead.
 */
using System.Collections;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class ContinueSection : SectionBase
    {
        [SerializeField] private Image _countFillImage;

        private float _continueAvailableTime;
        private float _currTime;

        private Coroutine _timerCoroutine;

        public override void PreInit()
        {
            base.PreInit();
            _continueAvailableTime = SdbInstance<CommonSetting>.Get().continueAvailableTime;
        }

        public override IEnumerator ShowSection()
        {
            Singleton<CommonTopbar>.Instance.ShowGoodType(false, GoodsType.Coin);

            // Reset on every show, so each appearance starts full.
            _currTime = _continueAvailableTime;
            _countFillImage.fillAmount = 1;
            
            yield return base.ShowSection();

            // Started after the base show finishes, so the countdown begins only once the section
            // is visible.
            _timerCoroutine = StartCoroutine(UpdateTimer());
        }

        public IEnumerator UpdateTimer()
        {
            while (_currTime > 0)
            {
                _currTime -= Time.deltaTime;
                // Fill drains from 1 toward 0; for example, with 5 seconds configured and 2
                // elapsed, it is 0.6.
                _countFillImage.fillAmount = _currTime / _continueAvailableTime;
                
                yield return null;
            }
            
            OnEndTimer();
        }

        public void OnEndTimer()
        {
            // Also reached from inside UpdateTimer itself; clearing the handle keeps a later
            // button press from stopping it again.
            if(_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;

            IngameController.Instance.OnEndedGame();
            ((IngameScene)(Singleton<GameSceneManager>.Instance.GetScene(SceneType.InGame))).OnTimerEnded();
        }

        public void OnPressedAdContinueButton()
        {
            if(_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;

            IngameController.Instance.ContinueGame();
        }
    }
}
