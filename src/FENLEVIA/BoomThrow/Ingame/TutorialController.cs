/*
 * Runs the guided first play. Init logs the tutorial start to analytics, keeps the motor and
 * builds a fixed layout with one hole on each of the Left and Right walls. The routine then builds
 * stage 0 from that layout, spins the motor until it reaches an angle, pauses it, shows the
 * overlay and allows throwing. It waits until the motor's tutorial flag is cleared, then hides the
 * overlay, saves that the tutorial was played and logs its end. InitTutorialController must run
 * before TutorialRoutine, which reads the motor and layout it sets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.BoomThrow.Native;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary> 튜토리얼 컨트롤러 싱글턴 클래스 </summary>
    public class TutorialController : FENLEVIA.Util.Singleton<TutorialController>
    {
        [SerializeField]
        private Animator _tutoFingerAnimator;
        [SerializeField]
        private RectTransform _circleMaskTransform;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        private Motor _motor;
        private Dictionary<Direction, List<HoleData>> _tutorialHoleData;

        /// <summary>튜토리얼 초기화!!</summary>
        public void InitTutorialController(Motor motorInstance)
        {
            FirebaseManager.Instance.AnalyticsStartTutorial();
            _motor = motorInstance;
            _tutorialHoleData = new Dictionary<Direction, List<HoleData>>();
            // The layout is built once per init, so calling init again starts from a new
            // dictionary rather than adding duplicate keys.
            SetTutoHoleData(_motor.IsRotationRight());
        }

        public IEnumerator TutorialRoutine()
        {
            _motor.PauseMotor();
            // The wait loop below only ends when this flag turns false, and nothing in this class
            // clears it.
            _motor.IsTutorial = true;
            _motor.SetStage(0);
            // 첫 튜토용 벽을 만든다.
            yield return Util.Singleton<WallStageController>.Instance.SetStage(0, _motor.IsRotationRight(), _tutorialHoleData);
            _motor.PlayMotor();
            // Throwing stays blocked while the motor turns to 295 degrees, so the player cannot
            // act before the overlay appears.
            _motor.SetIsCanThrow(false); // 던질 수 없게 막는다.
            yield return _motor.WaitforAngle(295f, 5f); // 일정 각도 올 때까지 대기
            _motor.PauseMotor();
            _circleMaskTransform.localPosition = new Vector2(450, 190);
            ShowupTutoDimming(true);
            // Throwing is enabled one second after the overlay shows.
            yield return new WaitForSeconds(1f);
            _motor.SetIsCanThrow(true);
            // 플레이어가 성공할때 까지 대기!
            while (_motor.IsTutorial)
                yield return null;
            // 튜토리얼 끝!!
            _motor.PlayMotor();
            ShowupTutoDimming(false);
            Data.GameDataManager.Instance.userInfo.isPlayedTutorial = true;
            // The field's own name is passed as the save key, so renaming the field changes which
            // saved entry is written.
            Data.GameDataManager.Instance.userInfo.SaveData(nameof(Data.GameDataManager.Instance.userInfo.isPlayedTutorial));
            FirebaseManager.Instance.AnalyticsEndTutorial();
        }

        /// <summary>
        /// Only the finger animator and the overlay alpha change; nothing here alters input
        /// blocking.
        /// </summary>
        private void ShowupTutoDimming(bool enable)
        {
            _tutoFingerAnimator.enabled = enable;
            _canvasGroup.alpha = enable ? 1f : 0f;
        }

        private void SetTutoHoleData(bool motorTurnisRight){
            if(motorTurnisRight){
                _tutorialHoleData.Add(Direction.Up, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Right, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Down, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Left, new List<HoleData>());
            }
            else {
                _tutorialHoleData.Add(Direction.Up, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Left, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Down, new List<HoleData>());
                _tutorialHoleData.Add(Direction.Right, new List<HoleData>());
            }
            // Both side holes span -0.2 to 4 (minMaxPos x is the lower end, y the upper), so width
            // 4.2 equals 4 - (-0.2). Up and Down stay empty and become one solid wall each. This
            // data skips SetHolesInfo, so no interval padding is applied or removed.
            _tutorialHoleData[Direction.Right].Add(new HoleData(4.2f, new Vector2(-.2f, 4f)));
            _tutorialHoleData[Direction.Left].Add(new HoleData(4.2f, new Vector2(-.2f, 4f)));
        }
    }
}
