// Stand-in for the engine's Time and Input: simulated frames of exactly 1/60 s; one frame of input set by the host.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 60f;
        static double time_, unscaled;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Step * timeScale;
        public static float unscaledDeltaTime => Step;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)time_;
        public static float unscaledTime => (float)unscaled;
        public static float timeSinceLevelLoad => (float)time_;
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }

        internal static void Advance() { frameCount++; time_ += deltaTime; unscaled += Step; }
        internal static void Reset() { time_ = unscaled = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, Mouse0 = 323 }

    public static class Input
    {
        static bool mouseDown, escapeDown;
        internal static bool pointerOverUI;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        internal static void Set(bool mouse, bool escape, bool overUI) { mouseDown = mouse; escapeDown = escape; pointerOverUI = overUI; }
        internal static void EndFrame() => Set(false, false, false);

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape ? escapeDown : key == KeyCode.Mouse0 && mouseDown;
    }
}
