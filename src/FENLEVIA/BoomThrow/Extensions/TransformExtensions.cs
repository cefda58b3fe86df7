/*
 * Resets a transform's position and rotation in world or local space, chosen by isLocal, and
 * resets its local scale to one in both cases.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Extensions
{
    public static class TransformExtensions
    {
        public static void ResetAll(this Transform trs, bool isLocal = false)
        {
            if (isLocal)
            {
                trs.localPosition = Vector3.zero;
                trs.localRotation = Quaternion.identity;
            }
            else
            {
                trs.position = Vector3.zero;
                trs.rotation = Quaternion.identity;
            }

            trs.localScale = Vector3.one;
        }
    }
}
