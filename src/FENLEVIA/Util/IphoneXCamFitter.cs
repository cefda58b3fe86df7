/*
 * Sets this object's camera orthographic size to 12.18 once in Awake when GameUtil.IsIphoneX
 * returns true; otherwise the camera is left as it is.
 */
using UnityEngine;

namespace FENLEVIA.Util
{
    [RequireComponent(typeof(Camera))]
    public class IphoneXCamFitter : MonoBehaviour
    {
        private void Awake()
        {
            if (GameUtil.IsIphoneX())
            {
                GetComponent<Camera>().orthographicSize = 12.18f;
            }
        }
    }
}
