/*
 * Controls the rotating launcher: MotorRotator spins the boom's parent, MotorInput reports taps,
 * and each tap throws the current boom and loads the next one at once. The success and wall
 * callbacks of every loaded boom come back here; they return the boom to BoomFactory and report to
 * IngameController. Wall hits cost a life, and game over comes when LifeCount reaches exactly
 * zero. PreInit, called by MotorFactory, must run before anything else, and InitMotor and
 * ReleaseMotor bracket each game. On game over the parts fall as physics bodies until
 * CleanUpAnimation makes them kinematic again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class Motor : MonoBehaviour
    {
        #region Member Field

        private MotorRotator _rotator;
        private MotorInput _input;

        [SerializeField] private Transform _boomParentTrs;

        [SerializeField] private SpriteRenderer _bodySpriteRenderer;
        [SerializeField] private SpriteRenderer _stickSpriteRenderer;

        [SerializeField] private Rigidbody2D[] _rigidbody2Ds;

        private DiffcultySetting[] _diffcultySettings;
        private SpeedSetting[] _speedSettings;
        /// <summary>
        /// Set to true by ReleaseMotor; InitForTitle passes it to ReloadBoom as the skin rule flag
        /// and then clears it.
        /// </summary>
        private bool isReleased;

        private int _maxLifeCount;
        public int LifeCount { get; set; }
        public Action<int> onChangedLifeCount;

        private int _motorUsingSkinId;
        private Boom _curBoom;

        private Queue<Boom> _destoryBoomList;

        private UserInfo _userInfo;

        private GameSetting _gameSetting;

        public bool IsTutorial { get; set; }

        #endregion

        private void Awake()
        {
            Singleton<SkinManager>.Instance.AddMotorObject(_bodySpriteRenderer, _stickSpriteRenderer);
        }

        #region Initialize

        /// <summary> 초기화 시 인게임 매니저만 </summary>
        public void PreInit()
        {
            _rotator = GetComponent<MotorRotator>();
            _input = GetComponent<MotorInput>();
            _destoryBoomList = new Queue<Boom>();

            _gameSetting = SdbInstance<GameSetting>.Get();
            _diffcultySettings = _gameSetting.difficultySettings;
            _speedSettings = _gameSetting.speedSettings;

            // Changes in rotation power feed ComboController, and combo changes come back through
            // ChangedComboCount.
            _rotator.OnChangedRotatePower += Singleton<ComboController>.Instance.ChangedRotatePower;
            Singleton<ComboController>.Instance.OnChangedComboCount += ChangedComboCount;

            _userInfo = Singleton<GameDataManager>.Instance.userInfo;
        }

        private void ChangedComboCount(int checkCombo)
        {
            // effectIdx counts how many thresholds have been reached: with effectCombos {5, 10,
            // 20} and a combo of 12 it is 2, and below the first threshold it is 0.
            var effectIdx = 0;
            foreach (var combo in _gameSetting.effectCombos)
            {
                if (checkCombo >= combo)
                {
                    effectIdx++;
                }
            }

            if (_curBoom != null)
            {
                _curBoom.HideBoomBoost();
                _curBoom.ShowBoomBoost(effectIdx);
            }
        }

        /// <summary> 초기화 시 타이틀과 인게임 매니저 </summary>
        public void InitForTitle()
        {
            gameObject.SetActive(true);

            _rotator.ResetRotate();

            if (_curBoom == null)
            {
                ReloadBoom(isReleased);
            }

            isReleased = false;
        }

        public void ReleaseForTitle()
        {
            gameObject.SetActive(false);
            if (_curBoom != null)
            {
                Singleton<BoomFactory>.Instance.PushBoom(_curBoom);
            }

            _curBoom = null;
        }

        /// <summary> 인게임 매니저 - 게임 시작 </summary>
        public void InitMotor(int lifeCount, int maxLifeCount)
        {
            // The throw handler is added on every call and cleared by ReleaseInput in
            // ReleaseMotor, so each InitMotor needs a matching ReleaseMotor.
            _input.BoomEventAction += OnBoomEvent;

            LifeCount = lifeCount;
            _maxLifeCount = maxLifeCount;
            _rotator.IsRight = true;

            if (_curBoom == null)
            {
                ReloadBoom();
            }
        }

        /// <summary> 인게임 매니저 - 게임 종료 </summary>
        public void ReleaseMotor()
        {
            CleanUpAnimation();
            _rotator.ReleaseRotator();
            _input.ReleaseInput();
            if (_curBoom != null)
            {
                Singleton<BoomFactory>.Instance.PushBoom(_curBoom);
            }

            _curBoom = null;
            // Stores a new skin id from the user's boom list via UnityRandomInListExeceptionT,
            // passing the current id, for use by the next reload.
            _motorUsingSkinId = _userInfo.boomIdList.UnityRandomInListExeceptionT(_motorUsingSkinId);
            isReleased = true;
        }

        public void PauseMotor()
        {
            _input.isCanThrow = false;
            _rotator.IsPause = true;
        }

        public void PlayMotor()
        {
            _input.isCanThrow = true;
            _rotator.IsPause = false;
        }

        public void OnGameOver()
        {
            if (_curBoom != null)
            {
                Singleton<BoomFactory>.Instance.PushBoom(_curBoom);
            }

            PauseMotor();
            _curBoom = null;

            StartFallAnimation();
        }

        public void OnContinueGame()
        {
            CleanUpAnimation();
            PlayMotor();
            // After a continue the motor has one life, so the next wall hit ends the game again.
            LifeCount = 1;
        }

        private void StartFallAnimation()
        {
            var isLeft = true;
            // The bodies alternate: even indexes get force (-400, 400) and torque -100, odd ones
            // force (400, 400) and torque 100, so the parts scatter both ways.
            foreach (var body in _rigidbody2Ds)
            {
                body.bodyType = RigidbodyType2D.Dynamic;
                body.AddForce(new Vector2(isLeft ? -400 : 400, 400));
                body.AddTorque(isLeft ? -100 : 100);
                isLeft = !isLeft;
            }
        }

        private void CleanUpAnimation()
        {
            foreach (var body in _rigidbody2Ds)
            {
                // Kinematic takes the body out of physics, and its local position goes back to
                // zero.
                body.bodyType = RigidbodyType2D.Kinematic;
                body.transform.localPosition = Vector3.zero;
            }
        }

        #endregion

        #region Stage

        public void SetStage(int stageIdx, int forceSpeed = -1)
        {
            // Stage 0 always spins right, and every later stage flips the previous direction.
            if (stageIdx == 0)
            {
                _rotator.IsRight = true;
            }
            else
            {
                _rotator.IsRight = !_rotator.IsRight;
            }

            // The speed range comes from the stage's speedId, shifted by the global speed bonus:
            // speed (100, 150) with an add of 20 gives a draw between 120 and 140. A forceSpeed of
            // -1 means none; any other value fixes the power.
            var speed = _speedSettings[_diffcultySettings[stageIdx].speedId].speed;
            if (forceSpeed == -1)
            {
                _rotator.SetRandomRange(new Vector2(speed.x + GlobalGameValue.addMotorSpeedValue,
                    speed.y + GlobalGameValue.addMotorSpeedValue));
            }
            else
            {
                _rotator.SetRandomRange(new Vector2(forceSpeed, forceSpeed));
            }

            _rotator.ApplyRandomRange();
        }

        #endregion

        #region Boom

        private void ReloadBoom(bool isIngame = true)
        {
            // 타이틀 & 게임 첫 진입
            if (!isIngame && _userInfo.boomUsingId == -1)
            {
                _motorUsingSkinId = _userInfo.boomIdList.UnityRandomInListExeceptionT(_motorUsingSkinId);
            }
            else if (_userInfo.boomUsingId != -1)
            {
                _motorUsingSkinId = _userInfo.boomUsingId;
            }

            var boom = Singleton<BoomFactory>.Instance.GetBoom(_motorUsingSkinId);
            boom.transform.SetParent(_boomParentTrs, false);
            // The boom is parented without keeping its world position and placed 1.9 units up, so
            // it turns with _boomParentTrs.
            boom.transform.localPosition = new Vector2(0, 1.9f);
            boom.OnSucessZoneAction += OnBoomSuccess;
            boom.OnDestoryZoneAction += OnBoomDestory;
            boom.OnWallAction += OnBoomFailed;
            _curBoom = boom;
        }

        /// <summary> 지정한 각도의 허용 오차한계 </summary>
        /// <param name="angle"> 지정 각도 </param>
        /// <param name="errorRange"> 에러 범위 </param>
        public IEnumerator WaitforAngle(float angle, float errorRange)
        {
            // eulerAngles.z lies between 0 and 360 and is compared directly, so an angle of 90
            // with an error of 5 resumes once z is within 85 to 95.
            while (Mathf.Abs(_boomParentTrs.rotation.eulerAngles.z - angle) > errorRange)
            {
                yield return null;
            }
        }

        #endregion

        /// <summary> 모터에 의해 터지는 경우 </summary>
        public void OnBoomEvent()
        {
            if (IsTutorial)
            {
                IsTutorial = false;
            }

            var currRotation = _boomParentTrs.rotation.eulerAngles.z;
            // currQuater is true within 30° of 0° or 180°, such as 20 or 190, and false at 90.
            var currQuater = currRotation >= 330 || currRotation <= 30 || (currRotation >= 150 && currRotation <= 210);

            // Throw power is the rotate power times 0.05, so 200 gives 10.
            _curBoom.PlayThrow(_rotator.IsRight, _rotator.CurrRotatePower * 0.05f, currQuater);

            // The next boom is loaded right after the throw, so _curBoom is never the one in
            // flight.
            ReloadBoom();
        }

        public void OnBoomSuccess(Boom destoryBoom)
        {
            Singleton<BoomFactory>.Instance.PushBoom(destoryBoom);
            Singleton<IngameController>.Instance.OnBoomThrowEnd(true);

            if (Singleton<WallStageController>.Instance.IsLastHole())
            {
                return;
            }
        }

        public void OnBoomDestory(Boom destoryBoom)
        {
        }

        public void OnBoomFailed(Boom destoryBoom)
        {
            // The order is: the combo ends, the boom goes back to the pool, the controller handles
            // bonuses and shaking, and only then is a life lost.
            Singleton<ComboController>.Instance.EndComboSystem();
            Singleton<BoomFactory>.Instance.PushBoom(destoryBoom);
            Singleton<IngameController>.Instance.OnBoomThrowEnd(false);

            LifeCount--;

            if (LifeCount == 0)
            {
                Singleton<IngameController>.Instance.OnGameOver();
            }
        }

        public bool IsRotationRight()
        {
            return _rotator.IsRight;
        }

        public void ActiveMotor(bool enable)
        {
            if (enable == false)
            {
                CleanUpAnimation();
            }

            gameObject.SetActive(enable);
        }

        public void SetIsCanThrow(bool isCanThrow)
        {
            _input.isCanThrow = isCanThrow;
        }
    }
}
