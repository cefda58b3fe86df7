/*
 * Builds the motor by instantiating the prefab under the view transform and running its PreInit,
 * so callers get a motor whose components and settings are already wired.
 */
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class MotorFactory : Singleton<MotorFactory>
    {
        #region Member Field

        [SerializeField] private Motor motorPrefab;
        [SerializeField] private Transform viewTrs;

        #endregion

        #region Initialize

        public void InitMotorFactory()
        {
        }

        #endregion

        public Motor CreateMotor()
        {
            var motor = Instantiate(motorPrefab, viewTrs, false);
            motor.PreInit();
            return motor;
        }
    }
}
