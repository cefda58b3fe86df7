/*
 * Sets a SpriteRenderer's color immediately, without a tween.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Extensions
{
    public static class SpriteRendererExtensions
    {
        public static void SetColor(this SpriteRenderer spriteRenderer, Color color)
        {
            spriteRenderer.color = color;
        }
    }
}
