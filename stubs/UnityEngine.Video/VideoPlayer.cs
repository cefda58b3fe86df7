// Stand-in for the engine's VideoPlayer: keeps the url and play state; nothing is decoded or shown.
// Playing starts only when the url names an existing file.
using System.IO;
using UnityEngine;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            var path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
            isPlaying = !string.IsNullOrEmpty(path) && File.Exists(path);
            isPaused = false;
        }

        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }

        public void Stop() { isPlaying = false; isPaused = false; }
    }
}
