// Stand-in for the engine's renderers, particles, camera and canvas: they keep their state; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class Renderer : Component
    {
        [NonSerialized] bool m_Owned;
        Material m_Material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // The engine gives each renderer its own copy of its material on first access.
        public Material material
        {
            get
            {
                if (!m_Owned) { m_Material = m_Material is null ? new Material() { name = name } : new Material(m_Material); m_Owned = true; }
                return m_Material;
            }
            set { m_Material = value; m_Owned = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        public SpriteDrawMode drawMode { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; }

        // In Simple mode the size follows the sprite; Sliced/Tiled keep the size set on them.
        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (drawMode == SpriteDrawMode.Simple && value != null) size = value.bounds.size; }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        // No trail points are recorded, so there is nothing to clear.
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        float m_Lifetime = 5f;
        Color m_StartColor = Color.white;
        bool m_Emission = true;
        [NonSerialized] bool m_Playing;

        public bool isPlaying => m_Playing;
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false; }
        // No particles are simulated, so there are none to clear.
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MinMaxCurve
        {
            public float constantMax;
            public MinMaxCurve(float constant) { constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        // Module structs write through to their system, as in the engine.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(ps.m_Lifetime); set => ps.m_Lifetime = value.constantMax; }
            public MinMaxGradient startColor { get => new MinMaxGradient(ps.m_StartColor); set => ps.m_StartColor = value.color; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_Emission; set => ps.m_Emission = value; }
        }
    }

    public class Camera : Behaviour
    {
        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.ActiveComponents()) if (c is Camera cam && cam.enabled && c.CompareTag("MainCamera")) return cam;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5f;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
