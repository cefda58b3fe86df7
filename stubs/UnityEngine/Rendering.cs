// Stand-in for the engine's renderers, particles, camera and canvas: they keep their state; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        // The engine gives each renderer its own copy of the shared material on first access.
        public Material material
        {
            get
            {
                if (m_Material is null || !m_Owned) { m_Material = m_Material is null ? new Material((Shader)null) { name = name } : new Material(m_Material); m_Owned = true; }
                return m_Material;
            }
            set { m_Material = value; m_Owned = false; }
        }
        [NonSerialized] bool m_Owned;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Vector2 m_Size;
        public SpriteDrawMode drawMode { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        // In Simple mode the size follows the sprite; Sliced/Tiled keep the size set on them.
        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (drawMode == SpriteDrawMode.Simple && value != null) m_Size = value.bounds.size; }
        }
        public Vector2 size { get => m_Size; set => m_Size = value; }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, m_Size);
                Vector3 c = transform.position;
                if (m_Sprite != null && drawMode == SpriteDrawMode.Simple) c = transform.TransformPoint(m_Sprite.bounds.center);
                return new Bounds(c, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public int positionCount { get; private set; }
        public void Clear() => positionCount = 0;
    }

    public class ParticleSystem : Component
    {
        float m_Lifetime = 5f, m_Duration = 5f;
        Color m_StartColor = Color.white;
        bool m_Emission = true, m_Loop = true, m_PlayOnAwake = true;
        [NonSerialized] bool m_Playing, m_Paused;

        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing;
        public bool isEmitting => isPlaying && m_Emission;
        public int particleCount { get; private set; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { m_Playing = true; m_Paused = false; if (withChildren) foreach (var c in Children()) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; if (withChildren) foreach (var c in Children()) c.Stop(false); }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { particleCount = 0; if (withChildren) foreach (var c in Children()) c.Clear(false); }
        public bool IsAlive() => m_Playing;
        ParticleSystem[] Children() { var all = GetComponentsInChildren<ParticleSystem>(true); return Array.FindAll(all, p => p != this); }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public ParticleSystemCurveMode mode;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; mode = ParticleSystemCurveMode.Constant; }
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(ps.m_Lifetime); set => ps.m_Lifetime = value.constantMax; }
            public MinMaxGradient startColor { get => new MinMaxGradient(ps.m_StartColor); set => ps.m_StartColor = value.color; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_Emission; set => ps.m_Emission = value; }
        }
    }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.ActiveComponents()) if (c is Camera cam && cam.enabled && c.CompareTag("MainCamera")) return cam;
                return null;
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
