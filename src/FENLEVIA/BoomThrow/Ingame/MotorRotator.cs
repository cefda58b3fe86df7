/*
 * Spins rotateTrs around Z every frame by CurrRotatePower degrees per second, multiplied by a
 * direction sign and a 0-or-1 pause factor. SetRandomRange stores a range, and ApplyRandomRange
 * draws the power from it and notifies OnChangedRotatePower; ReleaseRotator zeroes the power
 * without notifying and resets the rotation.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// 모터 회전력 변화 클래스
    /// </summary>
    public class MotorRotator : MonoBehaviour
    {
        #region Member Field
        
        public Transform rotateTrs;

        public Vector2 rotateMinMaxRange;

        public float soundEffectEulerAngle;

        public Action<float> OnChangedRotatePower;
        
        private float _currRotatePower;
        public float CurrRotatePower
        {
            get => _currRotatePower;
            set
            {
                _currRotatePower = value;
                OnChangedRotatePower(value);
            }
        }

        /// <summary>
        /// IsRight maps to a direction of -1, a negative Z rotation; the default direction is 1.
        /// </summary>
        public bool IsRight
        {
            get => _direction == -1;
            set => _direction = value ? -1 : 1;
        }
        private int _direction = 1;

        /// <summary>
        /// _isPause is a multiplier, 0 while paused and 1 while running; it starts at 0, so nothing
        /// turns until IsPause is set to false.
        /// </summary>
        public bool IsPause
        {
            get => _isPause == 0;
            set
            {
                if (value)
                {
                    _isPause = 0;
                }
                else
                {
                    _isPause = 1;
                }
            }
        }
        private int _isPause; 

        private bool isEffectedSound;
        
        #endregion

        private void Update()
        {
            rotateTrs.Rotate(new Vector3(0f, 0f, _currRotatePower * Time.deltaTime * _direction * _isPause));
        }

        #region External Call

        public void ReleaseRotator()
        {
            _currRotatePower = 0;
            ResetRotate();
        }

        public void ResetRotate()
        {
            rotateTrs.rotation = Quaternion.identity;
        }

        public void SetRandomRange(Vector2 rotateRange)
        {
            rotateMinMaxRange = rotateRange;
        }

        public void ApplyRandomRange()
        {
            // The float Range includes both bounds, so (120, 140) can yield any value from 120 to
            // 140.
            CurrRotatePower = UnityEngine.Random.Range(rotateMinMaxRange.x, rotateMinMaxRange.y);
        }

        #endregion
    }
}
