/*
 * Returns the angle in degrees from p1 to p2, measured from +y toward +x because Atan2 takes dx
 * before dy; for example, p2 directly to the right of p1 gives 90.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Extensions
{
    public static class VectorExtensions
    {
        public static float GetAngle(this Vector2 p1, Vector2 p2)
        {
            float dx = p2.x - p1.x;
            float dy = p2.y - p1.y;

            float atan = Mathf.Atan2(dx, dy);
            float angle = atan * 180 / Mathf.PI;

            return angle;
        }
    }
}
