/*
 * A UI Graphic that emits no vertices, so it draws nothing while still taking raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewCrossPromotion
{
    public class CrossInvisibleGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
