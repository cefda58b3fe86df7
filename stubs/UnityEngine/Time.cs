// Stand-in for the engine's Time and Input: simulated frames of exactly 1/60 s; one frame of input set by the host.
namespace UnityEngine
{
    public static class Time
    {
        static double time_;
        public static float deltaTime => 1f / 60f;
        public static float time => (float)time_;
        public static int frameCount { get; private set; }

        internal static void Advance() { frameCount++; time_ += deltaTime; }
        internal static void Reset() { time_ = 0; frameCount = 0; }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97 }

    public static class Input
    {
        static bool mouseDown, escapeDown;
        internal static bool pointerOverUI;
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void Set(bool mouse, bool escape, bool overUI) { mouseDown = mouse; escapeDown = escape; pointerOverUI = overUI; }
        internal static void EndFrame() => Set(false, false, false);

        /// <summary>
        /// Only button 0 and Escape can ever read as pressed in this stub, whereas Unity reports
        /// any button or key.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escapeDown;
    }
}
