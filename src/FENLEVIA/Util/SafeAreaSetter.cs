/*
 * When GameUtil.IsIphoneX returns true, this shifts the RectTransform once at Awake by 140 units:
 * down for a top stretch, up for a bottom stretch.
 */
using UnityEngine;

namespace FENLEVIA.Util
{
    public class SafeAreaSetter : MonoBehaviour
    {
        [SerializeField] private bool isTopStretch;
        [SerializeField] private bool isBottomStretch;
        
        void Awake()
        {
            if (GameUtil.IsIphoneX())
            {
                var rectTrs = transform.GetComponent<RectTransform>();
                
                Vector2 newPos = rectTrs.anchoredPosition;

                // isTopStretch is checked first, so with both flags set only the top shift
                // applies; with neither, the position is written back unchanged.
                if (isTopStretch)
                {
                    newPos.y -= 140f;
                }
                else if (isBottomStretch)
                {
                    newPos.y += 140f;
                }

                rectTrs.anchoredPosition = newPos;
            }
        }
    }
}
