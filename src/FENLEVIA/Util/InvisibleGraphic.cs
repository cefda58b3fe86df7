/*
 * A UI Graphic that builds an empty mesh, so it draws nothing but can still receive UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.Util
{
    public class InvisibleGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }
}
