/*
 * Counts consecutive hole hits and turns them into a displayed combo, reward coins and effects.
 * AddCombo runs on each hit and counts hits in _comboCount, and the shown combo is that count
 * minus one. Each hit restarts a timer lasting just under one full motor turn. If the timer
 * expires before the next hit, or a hit lands on a wall other than the expected next one,
 * EndComboSystem resets the count. It keeps the old value so ContinueComboSystem can restore it.
 * ChangedRotatePower must set the speed before the first hit.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.BoomThrow.Effect;
using FENLEVIA.BoomThrow.Data;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class ComboController : Singleton<ComboController>
    {
        [SerializeField]
        private ComboObject _comboObject;

        [SerializeField]
        private SpriteRenderer _comboFadeBg;

        private int _comboCount;

        private Wall _checkNextWall;

        private int _currStageHoleCount;

        private int _currStageStartCombo;

        private float _motorRoateSpeed;

        private bool _isEndedWait;

        public Action<int> OnChangedComboCount;

        private string[] _normalTexts = null;

        private string[] _comboCompleteTexts = null;

        public Wall CheckNextWall
        {
            get { return _checkNextWall; }
            private set
            {
                _checkNextWall = value;
            }
        }
        public bool IsStarted { get; private set; }
        /// <summary>
        /// The displayed combo is hits minus one and never below zero, so 3 hits show 2.
        /// </summary>
        public int ComboCount{ get { return Mathf.Max(_comboCount - 1, 0); } }
        public int CurrBestCombo { get; private set; }

        private GameSetting _gameSetting;

        public void InitComboController()
        {
            IsStarted = false;
            _gameSetting = SdbInstance<GameSetting>.Get();
            _normalTexts = _gameSetting.normalPhrase;
            _comboCompleteTexts = _gameSetting.comboPhrase;
            _comboObject.PreInit();
        }
        public void OnGameStarted()
        {
            CurrBestCombo = 0;
        }

        #region Combo
        public void ChangedRotatePower(float newSpeed)
        {
            _motorRoateSpeed = newSpeed;
        }

        private void StartComboSystem()
        {
            IsStarted = true;
        }

        private IEnumerator WaitForNextTarget(float waitTime)
        {
            _isEndedWait = false;
            yield return new WaitForSeconds(waitTime);
            EndComboSystem();
            _isEndedWait = true;
        }

        /// <summary>
        /// Records the count at stage start and the stage's hole count so IsAllCombo can check that
        /// every hole was hit in one run.
        /// </summary>
        public void OnStartedStage(int holeCount)
        {
            _currStageStartCombo = _comboCount;
            _currStageHoleCount = holeCount;
        }

        /// <summary>
        /// Stopping the timer keeps a finished stage from expiring the combo, and a full combo
        /// shows its phrase 0.3 seconds later.
        /// </summary>
        public void OnEndedStage()
        {
            StopAllCoroutines();
            _isEndedWait = false;
            if (IsAllCombo())
            {
                Invoke("DelayPhrase", 0.3f);
            }
        }

        private void DelayPhrase()
        {
            Singleton<PhraseController>.Instance.ShowPhrase(PhraseType.Cong, _comboCompleteTexts[UnityEngine.Random.Range(0, _comboCompleteTexts.Length)]);
        }

        public void AddCombo(Wall wall, Wall nextWall)
        {
            if (_checkNextWall != null && _checkNextWall != wall)
            {
                EndComboSystem();
            }
            _checkNextWall = nextWall;
            _comboCount++;
            // The raw count is compared but count minus one is stored, so the best is rewritten
            // whenever the shown combo reaches it and is never lowered.
            if (_comboCount > CurrBestCombo)
            {
                CurrBestCombo = _comboCount - 1;
            }
            StopAllCoroutines();
            // The wait is 95% of 360 divided by the speed. A speed of 120 gives 3 × 0.95 = 2.85
            // seconds. A speed of zero divides to infinity and the wait never ends.
            StartCoroutine(WaitForNextTarget((360 / _motorRoateSpeed) * 0.95f));
            float phraseDelay = 0f;
            // The 0.2 second delay applies only to a first hit that has no next wall.
            if (_checkNextWall == null)
                phraseDelay = 0.2f;
            // The first hit only starts the system and shows a plain phrase. Later hits show the
            // combo label, sound and reward.
            if (_comboCount == 1)
            {
                StartComboSystem();
                Singleton<PhraseController>.Instance.ShowPhrase(PhraseType.Cong, _normalTexts[UnityEngine.Random.Range(0, _normalTexts.Length)], phraseDelay);
            }
            else
            {
                if (_checkNextWall == null && IsAllCombo())
                    phraseDelay = 0f;
                _comboObject.ShowCombo("Combo " + (_comboCount - 1));
                Singleton<SoundManager>.Instance.PlayComboEffect(_comboCount - 1);
                ProcessComboReward();
                OnChangedComboCount?.Invoke(_comboCount - 1);
            }
        }

        private bool IsAllCombo()
        {
            // The stage was fully combed when the run grew by exactly the hole count. A start of 4
            // with 3 holes and a count of 7 gives 7 − 3 = 4, which is true.
            return _comboCount - _currStageHoleCount == _currStageStartCombo;
        }

        /// <summary>
        /// An exact target match gives that entry's reward. Otherwise the state is set by the last
        /// entry checked, which marks Infinite when the combo exceeds it. Beyond the largest
        /// target, coins come every infinite-reward step. With targets 5, 10 and 20 and a step of
        /// 5, combo 30 gives 10, which is a multiple and pays, while 27 gives 7 and pays nothing.
        /// </summary>
        private void ProcessComboReward(float delay = 0f)
        {
            var comboState = ComboRewardState.None;
            var rewardData = _gameSetting.comboRewardData;
            var getRewardIndex = 0;
            var comboTarget = _comboCount - 1;
            int biggestRewardCombo = 0;
            for (int i = 0; i < rewardData.Length; i++)
            {
                if (comboTarget == rewardData[i].targetCombo)
                {
                    getRewardIndex = i;
                    comboState = ComboRewardState.NormalReward;
                    break;
                }
                else
                {
                    comboState = comboTarget > rewardData[i].targetCombo ? ComboRewardState.InfiniteReward : ComboRewardState.None;
                    biggestRewardCombo = Mathf.Max(rewardData[i].targetCombo, biggestRewardCombo);
                }
            }
            if (comboState == ComboRewardState.InfiniteReward)
            {
                Debug.Log("BIG: " + biggestRewardCombo);
                comboTarget = comboTarget - biggestRewardCombo;
                Debug.Log("CHECK COMBO: " + comboTarget);
                if (comboTarget == 0)
                    return;
                if (comboTarget % _gameSetting.comboInfiniteRewardData.targetCombo != 0)
                    comboState = ComboRewardState.None;
            }
            if (comboState == ComboRewardState.None)
                return;
            var giveCoin = 0;
            switch (comboState)
            {
                case ComboRewardState.NormalReward:
                    giveCoin = rewardData[getRewardIndex].coinReward;
                    break;
                case ComboRewardState.InfiniteReward:
                    giveCoin = _gameSetting.comboInfiniteRewardData.coinReward;
                    break;
            }
            if (giveCoin == 0)
                return;
            // The coins are added to the saved user total and saved under the "coin" key, and also
            // added to this game's collected coins.
            Singleton<GameDataManager>.Instance.userInfo.coin += giveCoin;
            Singleton<GameDataManager>.Instance.userInfo.SaveData("coin");
            Singleton<IngameController>.Instance.currGetCoins += giveCoin;
            Singleton<PhraseController>.Instance.ShowPhrase(PhraseType.ComboReward, "+" + giveCoin.ToString(), delay);
        }

        public enum ComboRewardState
        {
            None = 0,
            NormalReward,
            InfiniteReward
        }

        /// <summary>
        /// The count is saved before it is zeroed so ContinueComboSystem can bring the run back.
        /// </summary>
        public void EndComboSystem()
        {
            _endComboCount = _comboCount;
            StopAllCoroutines();
            _comboObject.HideCombo();
            IsStarted = false;
            _checkNextWall = null;
            _comboCount = 0;
            OnChangedComboCount?.Invoke(0);
        }
        
        private int _endComboCount;

        /// <summary>
        /// Restores the saved run and shows the label only for a shown combo of 1 or more. Clearing
        /// the next wall lets any wall continue the run.
        /// </summary>
        public void ContinueComboSystem()
        {
            StopAllCoroutines();
            _comboCount = _endComboCount;
            OnChangedComboCount?.Invoke(_comboCount - 1);
            if(_comboCount >= 2) {
                _comboObject.ShowCombo("Combo " + (_comboCount - 1));
            }
            _checkNextWall = null;
            IsStarted = true;
        }

        /// <summary>
        /// comboIndex counts the effectCombos thresholds that the shown combo reaches. With
        /// thresholds 5, 10 and 20, combo 12 gives 2 and fires the Combo2 effect plus a background
        /// flash. Index 4 reuses the Combo3 effect, and higher indices add no extra effect.
        /// </summary>
        public void FireParticleWithCombo(Vector3 transformPosition)
        {
            var effectManager = Singleton<EffectManager>.Instance;
            var combos = _gameSetting.effectCombos;
            var comboIndex = 0;
            for (var i = 0; i < combos.Length; i++)
            {
                if (_comboCount - 1 >= combos[i])
                    comboIndex++;
            }
            effectManager.FireParticle(EffectType.ExplodeBoom, transformPosition);
            if (comboIndex > 0)
            {
                PlayComboEffectBg();
            }
            switch (comboIndex)
            {
                case 1:
                    effectManager.FireParticle(EffectType.ExplodeBoomCombo1, transformPosition);
                    break;

                case 2:
                    effectManager.FireParticle(EffectType.ExplodeBoomCombo2, transformPosition);
                    break;

                case 3:
                    effectManager.FireParticle(EffectType.ExplodeBoomCombo3, transformPosition);
                    break;

                case 4:
                    effectManager.FireParticle(EffectType.ExplodeBoomCombo3, transformPosition);
                    break;
            }
        }

        /// <summary>
        /// Killing the running tween lets repeated flashes restart at full alpha before the 0.5
        /// second fade.
        /// </summary>
        private void PlayComboEffectBg()
        {
            var currColor = _comboFadeBg.color;
            _comboFadeBg.DOKill();
            _comboFadeBg.color = new Color(currColor.r, currColor.g, currColor.b, 1);
            _comboFadeBg.DOFade(0, 0.5f);
        }
    }
    #endregion
}
