// Stand-in for the engine's audio: no sound device; AudioSource keeps what it plays and for how long.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool m_Playing, m_Paused;
        [System.NonSerialized] float m_Time;
        [System.NonSerialized] internal readonly List<AudioClip> oneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => m_Playing && !m_Paused;
        // Every one-shot clip played (most recent last), for the player's and tests' inspection.
        public IReadOnlyList<AudioClip> recentOneShots => oneShots;
        public AudioClip lastOneShot => oneShots.Count > 0 ? oneShots[oneShots.Count - 1] : null;

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Time = 0; }
        public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() => m_Paused = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored in this stub. The clip is only recorded, not timed or mixed, so
        /// isPlaying never reflects one-shots.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add(clip); }

        internal void Advance(float dt)
        {
            if (!isPlaying || !enabled) return;
            m_Time += dt * pitch;
            if (clip != null && m_Time >= clip.length)
            {
                if (loop && clip.length > 0) m_Time %= clip.length;
                else if (!loop) { m_Playing = false; m_Time = 0; }
            }
        }
    }
}
