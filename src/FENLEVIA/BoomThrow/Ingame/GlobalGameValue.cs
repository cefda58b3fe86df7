/*
 * Holds values shared across the game, which ResetValues sets back to no added motor speed and a
 * target scale of one.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public static class GlobalGameValue
    {
        public static float addMotorSpeedValue;

        public static float targetScale;

        public static void ResetValues()
        {
            addMotorSpeedValue = 0;
            targetScale = 1f;
        }
    }
}
