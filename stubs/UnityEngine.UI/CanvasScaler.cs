// Stand-in for the engine's CanvasScaler: keeps the width/height match weight; nothing is scaled.
using UnityEngine;

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}
