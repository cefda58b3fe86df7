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
                trs.localRotation = new Quaternion(0, 0, 0, 1);
            }
            else
            {
                trs.position = Vector3.zero;
                trs.rotation = new Quaternion(0, 0, 0, 1);
            }

            trs.localScale = Vector3.one;
        }
    }
}
