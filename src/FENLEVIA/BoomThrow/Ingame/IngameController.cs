/*
 * Drives one ingame session: it sets up the factories and controllers, starts either the tutorial
 * or the first stage, and reacts to events reported by the motor and walls. Each closed hole
 * raises the score. A full clear starts NextStageProcess, which moves to the next stage, changes
 * the skin at room intervals and raises global difficulty after each full cycle of stages. Throw
 * results apply or clear bonuses and shake the views on wall hits, and running out of motor life
 * calls OnGameOver, which may offer a continue popup before GameOverRoutine tears the stage down.
 * The hole, throw, clear and game-over handlers return early unless isPlayingGame is set, and
 * InitGameManager must run before InitGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Effect;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class IngameController : Singleton<IngameController>
    {
        #region Member Field

        [SerializeField] private PhraseController _phraseController;
        [SerializeField] private BonusController _bonusController;
        [SerializeField] private EffectManager _effectManager;

        // Ingame View

        [SerializeField] private GameObject _stageView;
        [SerializeField] private GameObject _wallsView;
        /// <summary>
        /// On a wall hit these are shaken, and any that carry a RectTransform count as UI and get a
        /// far larger shake.
        /// </summary>
        [SerializeField] private Transform[] _shakingObjects;

        [SerializeField] private TutorialController _tutorialController;

        // Data

        private GameSetting _gameSetting;
        private CommonSetting _commonSetting;
        /// <summary>
        /// Counts the holes closed in the current game; it feeds the bonus checks and is saved to
        /// the bonus cache on pause or quit.
        /// </summary>
        private int _currClearHoles;
        private int _currClearRooms;
        private int _currStageIdx;
        private int _score;
        /// <summary>
        /// The setter calls OnChangedScore directly, so the scene subscription made in
        /// InitGameManager must exist before the first assignment.
        /// </summary>
        public int Score
        {
            get => _score;
            set
            {
                _score = value;
                OnChangedScore(_score);
            }
        }

        public int CurrClearRooms
        {
            get { return _currClearRooms; }
            set
            {
                _currClearRooms = value;
                OnChangedClearRooms(_currClearRooms);
            }
        }

        /// <summary>
        /// Counts how many times the stage list has been fully cycled; it is capped at
        /// _maxRepeatCount, which is the number of totalStageDifficultyInfos.
        /// </summary>
        private int _repeatCount;
        private int _maxRepeatCount;

        // Controller
        public Motor _motor { get; private set; }
        public Bonus ApplyBonus { get; set; }

        // Coroutine
        private Coroutine _nextStageCoroutine;

        // UI Action
        public Action<int> OnChangedScore;
        public Action<int> OnChangedClearRooms;

        // Play Info
        [HideInInspector] public int currGetCoins;
        /// <summary>
        /// Set to true in OnAllHolesClose and back to false once the next stage is set; while it is
        /// true, OnBoomThrowEnd skips resetting wall bonuses.
        /// </summary>
        private bool _isClearRoom;
        /// <summary>
        /// Once set, a later game over skips the continue decision; only InitGame sets it back to
        /// false.
        /// </summary>
        private bool _isContinued;
        public bool isPlayingGame;
        /// <summary>
        /// Counts the games started since InitGameManager ran, and it decides when the continue
        /// popup may appear.
        /// </summary>
        private int _gamePlayCount;

        #endregion

        #region Game Process

        /// <summary> 인게임 메니저 초기화 </summary>
        public void InitGameManager()
        {
            // The factories and the wall controller are initialized before CreateMotor below,
            // whose PreInit subscribes the motor to ComboController.
            Singleton<ComboController>.Instance.InitComboController();
            Singleton<BoomFactory>.Instance.InitBoomFactory();
            Singleton<MotorFactory>.Instance.InitMotorFactory();
            Singleton<WallStageController>.Instance.InitWallStageController();

            _gamePlayCount = 0;

            var ingameScene = Singleton<GameSceneManager>.Instance.GetScene(SceneType.InGame) as IngameScene;
            // The handlers are added with +=, so every further call subscribes the scene again and
            // it receives each change one more time.
            OnChangedScore += ingameScene.OnChangedScoreText;
            OnChangedClearRooms += ingameScene.OnChangedTitleText;

            _gameSetting = SdbInstance<GameSetting>.Get();
            _commonSetting = SdbInstance<CommonSetting>.Get();

            _bonusController.InitBonusController(_gameSetting.holeBonusDictionary);
            _effectManager.InitIngameParticleManager();
            _phraseController.PreInitPhraseController();

            _motor = Singleton<MotorFactory>.Instance.CreateMotor();
            _maxRepeatCount = _gameSetting.totalStageDifficultyInfos.Length;

            ShowViews(false);
        }

        public void ShowForTitle()
        {
            _motor.InitForTitle();
        }

        public void HideForTitle()
        {
            _motor.ReleaseForTitle();
        }

        public void PrepareShow()
        {
            var wallSpriteRenderer = Singleton<WallStageController>.Instance.wallSpriteRenderer;
            var oriSize = wallSpriteRenderer.size;

            // Presets the wall width to 20 so the wall starts wide before ShowWill narrows it.
            wallSpriteRenderer.size = new Vector2(20, oriSize.y);
        }

        public IEnumerator ShowWill()
        {
            var wallSpriteRenderer = Singleton<WallStageController>.Instance.wallSpriteRenderer;
            var oriSize = wallSpriteRenderer.size;
            wallSpriteRenderer.size = new Vector2(20, oriSize.y);
            ShowViews(true);

            Singleton<WallStageController>.Instance.AllWallDestory();
            // Tweens the wall width from 20 to 9.6 over 0.4 s with InOutBack, which briefly
            // overshoots, and the coroutine resumes only when the tween completes.
            yield return DOVirtual.Float(20, 9.6f, 0.4f,
                    value =>
                    {
                        Singleton<WallStageController>.Instance.wallSpriteRenderer.size = new Vector2(value, oriSize.y);
                    })
                .SetEase(Ease.InOutBack)
                .WaitForCompletion();
        }

        public void ShowViews(bool enable)
        {
            _wallsView.SetActive(enable);
            _stageView.SetActive(enable);

            if (_motor != null)
            {
                _motor.ActiveMotor(enable);
            }
        }

        /// <summary> 게임 초기화 </summary>
        public void InitGame()
        {
            GlobalGameValue.ResetValues();

            Singleton<ComboController>.Instance.OnGameStarted();
            Singleton<AdManager>.Instance.RequestRewardedVideo();
            Singleton<AdManager>.Instance.RequestInterstitial();

            _bonusController.OnInitGame();

            _currClearHoles = 0;
            _currStageIdx = 0;
            // Score and CurrClearRooms are reset through their setters so the UI shows 0 again.
            CurrClearRooms = 0;
            currGetCoins = 0;
            Score = 0;
            _repeatCount = 0;

            _gamePlayCount++;

            _isContinued = false;
            isPlayingGame = true;

            UserInfo userInfo = Singleton<GameDataManager>.Instance.userInfo;
            // The motor starts each game with full life, and both the current and the maximum life
            // come from motorMaxLifeCount.
            _motor.InitMotor(_gameSetting.motorMaxLifeCount, _gameSetting.motorMaxLifeCount);

            // 튜토리얼
            if (!userInfo.isPlayedTutorial)
            {
                // On the tutorial path the tutorial routine drives the first stage instead of
                // NextStageProcess; its coroutine is stored so OnAllHolesClose can stop it.
                _tutorialController.InitTutorialController(_motor);
                _nextStageCoroutine = StartCoroutine(_tutorialController.TutorialRoutine());
            }
            else
            {
                _nextStageCoroutine = StartCoroutine(NextStageProcess(true));
            }
        }

        public void ReleaseGame()
        {
            isPlayingGame = false;

            Singleton<SkinManager>.Instance.SetDefualtSkin(0.2f);
            _motor.ReleaseMotor();
        }

        // 게임 일시정지 처리
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!isPlayingGame)
            {
                return;
            }

            // The cache is saved only when the app goes to the background; resuming does nothing
            // here.
            if (pauseStatus)
            {
                _bonusController.SaveClearHoleCache(_currClearHoles);
            }
        }

        private void OnApplicationQuit()
        {
            if (!isPlayingGame)
            {
                return;
            }

            _bonusController.SaveClearHoleCache(_currClearHoles);
        }

        public void ResetGame()
        {
            ReleaseGame();
            // Releasing first drops the motor's throw subscription before InitMotor adds it again,
            // so one tap never throws twice.
            InitGame();
        }

        public void ContinueGame()
        {
            Singleton<ComboController>.Instance.ContinueComboSystem();

            _isContinued = true;
            isPlayingGame = true;
            _motor.OnContinueGame();

            ShowViews(true);
        }

        /// <summary> 홀이 닫혔을 시 발생 </summary>
        public void OnHoleClose()
        {
            if (!isPlayingGame)
            {
                return;
            }

            _currClearHoles++;
            Score++;

            // 마지막 홀이면 탈출
            if (Singleton<WallStageController>.Instance.IsEmptyHole())
            {
                return;
            }
        }

        /// <summary> 폭탄을 던진 후 </summary>
        /// <param name="isSucced"></param>
        public void OnBoomThrowEnd(bool isSucced)
        {
            if (!isPlayingGame)
            {
                return;
            }

            // 타겟에 걸렸을 경우. 보너스 타입을 적용
            if (isSucced)
            {
                if (ApplyBonus == null)
                {
                    _bonusController.ClearAllBonus();
                }
                else
                {
                    ApplyBonus.ApplyBonus(_gameSetting.holeBonusDictionary);
                    ApplyBonus.DestroyBonus();
                }
            }
            // 벽면에 걸렸을 경우 모든 보너스를 삭제하고 충돌처리
            else
            {
                // When no holes remain, the wall hit is ignored, which also skips the bonus reset
                // at the end of this method.
                if (Singleton<WallStageController>.Instance.IsEmptyHole())
                {
                    return;
                }

                _bonusController.ClearAllBonus();
                // Clears every bonus, then places the next one taken from the bonus queue rather
                // than from the clear-hole count.
                CheckBonus(true);

                float uiShakeSize = 800;
                float worldShakeSize = 0.5f;
                foreach (var shaking in _shakingObjects)
                {
                    // DOComplete finishes any running shake first so repeated hits don't add up
                    // their offsets; each shake lasts 0.9 s and restores localScale to one when it
                    // ends.
                    shaking.DOComplete();
                    if (shaking.GetComponent<RectTransform>() != null)
                    {
                        shaking.DOShakePosition(0.9f, new Vector2(uiShakeSize, uiShakeSize)).OnComplete(() =>
                        {
                            shaking.localScale = Vector3.one;
                        });
                    }
                    else
                    {
                        shaking.DOShakePosition(0.9f, new Vector2(worldShakeSize, worldShakeSize)).OnComplete(() =>
                        {
                            shaking.localScale = Vector3.one;
                        });
                    }
                }
            }

            // 실패한 경우 보너스를 리셋시킨다.
            if (!_isClearRoom)
            {
                // While the room is not yet cleared, wall bonuses are reset and placed again from
                // the current clear-hole count.
                Singleton<WallStageController>.Instance.AllWallBonusReset();
                CheckBonus();
            }
        }

        /// <summary> 모든 홀이 다 닫혔을 시 발생 </summary>
        public void OnAllHolesClose()
        {
            if (!isPlayingGame)
            {
                return;
            }

            _isClearRoom = true;

            Singleton<ComboController>.Instance.OnEndedStage();

            if (_nextStageCoroutine != null)
            {
                // Stopping the stored coroutine, whether the tutorial or an earlier stage process,
                // keeps two stage setups from running at once.
                StopCoroutine(_nextStageCoroutine);
            }

            _nextStageCoroutine = StartCoroutine(NextStageProcess());
        }

        /// <summary> 라운드 진행이 불가능 할 시 발생 </summary>
        public void OnGameOver()
        {
            if (!isPlayingGame)
            {
                return;
            }

            Debug.Log("[Dev] Game Over!!");
            isPlayingGame = false;
            _motor.PauseMotor();

            // reviewCount grows by one per game over until it reaches showReviewCount + 1 and then
            // stops; with showReviewCount 3 it stops at 4, and each increment is saved.
            if (Singleton<GameDataManager>.Instance.userInfo.reviewCount < _commonSetting.showReviewCount + 1)
            {
                Singleton<GameDataManager>.Instance.userInfo.reviewCount++;
                Singleton<GameDataManager>.Instance.userInfo.SaveData(new[] {"reviewCount"});
            }

            // The first game never offers a continue. Later games show the popup when
            // (_gamePlayCount - 2) is a multiple of continuePopupInterval and a continue reward ad
            // can show, so with interval 3 games 2, 5 and 8 qualify. Every branch sets
            // _isContinued, so the next game over in the same game ends it directly.
            if (!_isContinued)
            {
                if (_gamePlayCount == 1)
                {
                    _isContinued = true;
                    OnEndedGame();
                }
                else if ((_gamePlayCount - 2) % _commonSetting.continuePopupInterval == 0
                         && Singleton<AdManager>.Instance.IsCanShow(RewardType.continueReward))
                {
                    _isContinued = true;
                    Singleton<PopupManager>.Instance.ShowPopup(PopupType.ContinuePopup, false);
                }
                else
                {
                    _isContinued = true;
                    OnEndedGame();
                }
            }
            else
            {
                OnEndedGame();
            }
        }

        private IEnumerator GameOverRoutine()
        {
            // Waits an extra 0.5 s before teardown when _isContinued is already set.
            if (_isContinued)
            {
                yield return new WaitForSeconds(0.5f);
            }

            _isContinued = true;

            _bonusController.ReleaseBonusController(_currClearHoles);
            Singleton<SoundManager>.Instance.PlayEffect(EffectSound.GameOver, 0f);
            _motor.OnGameOver();

            // Wall particles fire first, the walls hide 0.1 s later, and 1.4 s after that every
            // view hides, booms are cleared and walls destroyed before the scene is notified.
            _effectManager.FireWallParticle();
            yield return new WaitForSeconds(0.1f);

            _wallsView.SetActive(false);
            yield return new WaitForSeconds(1.4f);

            ShowViews(false);

            Singleton<BoomFactory>.Instance.ClearAllBooms();
            Singleton<WallStageController>.Instance.AllWallDestory();

            (Singleton<GameSceneManager>.Instance.GetScene(SceneType.InGame) as IngameScene).OnGameOver(_isContinued);
        }

        public void OnEndedGame()
        {
            isPlayingGame = false;
            StopCoroutine(GameOverRoutine());
            StartCoroutine(GameOverRoutine());
        }

        private IEnumerator SetStage(int stageIdx)
        {
            // The motor is paused while the walls are built and resumes only after
            // WallStageController.SetStage completes.
            _motor.PauseMotor();

            // 스킨 변경 - (룸 0일 제외, 설정된 룸 간격마다)
            if (CurrClearRooms > 0 && CurrClearRooms % _gameSetting.skinChangeRoomInterval == 0)
            {
                Singleton<SkinManager>.Instance.SetNextSkin();
            }

            _motor.SetStage(stageIdx);
            // _motor.SetStage runs first so the walls receive the newly chosen rotation direction.
            yield return Singleton<WallStageController>.Instance.SetStage(stageIdx, _motor.IsRotationRight());

            _motor.PlayMotor();
        }

        /// <summary> 다음 스테이지 </summary>
        /// <param name="isFirst"> 게임의 첫 스테이지 판별 </param>
        private IEnumerator NextStageProcess(bool isFirst = false)
        {
            // 첫 시작
            if (isFirst)
            {
                // The first stage counts no room and leaves _isClearRoom and the bonuses
                // untouched.
                yield return SetStage(0);
                yield break;
            }

            // With 4 difficulty settings maxIdx is 3, so indexes run 0, 1, 2, 3; after that
            // SetTotalMapDifficulty runs and the index returns to 0.
            int maxIdx = _gameSetting.difficultySettings.Length - 1;

            CurrClearRooms++;

            if (_currStageIdx < maxIdx)
            {
                _currStageIdx++;
            }
            else
            {
                SetTotalMapDifficulty();
                _currStageIdx = 0;
            }

            yield return SetStage(_currStageIdx);

            // 스테이지를 초기화한 이후의 처리
            _isClearRoom = false;
            CheckBonus();
        }

        // 전체 맵에서의 난이도
        private void SetTotalMapDifficulty()
        {
            _repeatCount++;

            // After _maxRepeatCount cycles nothing more is applied; with 3 infos, cycles 1 to 3
            // apply infos[0] to infos[2] and the count then stays at 3.
            if (_repeatCount > _maxRepeatCount)
            {
                _repeatCount--;
                return;
            }

            var currentSetting = _gameSetting.totalStageDifficultyInfos[_repeatCount - 1];
            switch (currentSetting.difficulyType)
            {
                // Motor speed bonuses add up across cycles, a target scale replaces the earlier
                // one, and any other type throws.
                case TotalStageDifficulyType.MotorSpeedAdd:
                    GlobalGameValue.addMotorSpeedValue += currentSetting.value;
                    break;

                case TotalStageDifficulyType.TargetScale:
                    GlobalGameValue.targetScale = currentSetting.value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void CheckBonus(bool inBonusQueue = false)
        {
            // When inBonusQueue is true the next queued bonus type is taken (as after a wall hit);
            // otherwise the controller is asked for a bonus due at the current clear-hole count. A
            // null result means nothing is placed.
            var bonus = inBonusQueue
                ? _bonusController.GetInBonusTypeQueue()
                : _bonusController.CheckBonus(_currClearHoles);
            if (bonus == null)
            {
                return;
            }

            Singleton<WallStageController>.Instance.BatchBonusInCanHoles(bonus);
        }

        #endregion
    }
}
