/*
 * Sizes the attached sprite at Awake to the main orthographic camera's view plus outMargin; size 5
 * at 1080×1920 gives height 10 and width 10 / 1920 × 1080 = 5.625.
 */
using UnityEngine;

public class BackgroundFitter : MonoBehaviour
{
    [SerializeField] private float outMargin;

    private void Awake()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();

        var worldHeight = Camera.main.orthographicSize * 2.0f;

        var worldWidth = (worldHeight) / Screen.height * Screen.width;

        Debug.Log($"worldHeight:{worldHeight}, worldWidth: {worldWidth}");

        spriteRenderer.size = new Vector2(worldWidth + outMargin, worldHeight + outMargin);
    }

}
