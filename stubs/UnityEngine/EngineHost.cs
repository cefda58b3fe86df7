// Stand-in for the engine's host side: the player and the tests drive frames, input, pause/quit and resets here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Frame() => Engine.Frame();

        public static void SetInput(bool mouseDown, bool escapeDown, bool pointerOverUI) => Input.Set(mouseDown, escapeDown, pointerOverUI);
        public static bool PointerOverUI => Input.pointerOverUI;

        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

        public static void Quit()
        {
            foreach (var go in Engine.Live())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, "OnApplicationQuit");
        }

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> Roots => Engine.Live().Where(g => g.transform.parent is null);

        public static event Action OnReset;

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Set(false, false, false);
            QuitRequested = false;
            Resources.ClearCache();
            Application.Reset();
            Physics2D.Reset();
            OnReset?.Invoke();
        }
    }
}
