// Stand-in for the engine's UI graphics (Graphic, VertexHelper, Image, Text): they keep their state
// (color, sprite, fill, text); nothing renders.
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        // A Graphic needs a RectTransform; the plain Transform is swapped for one on first use.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        // No mesh is built, so nothing asks for vertices.
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    // Builds no mesh: there is no vertex stream to empty.
    public class VertexHelper
    {
        public void Clear() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // Sizes the rect to the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
