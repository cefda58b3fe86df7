// Stand-in for the engine's Animator: plays named clips of its controller (no looping), advancing while
// enabled and active, and fires each clip's events by SendMessage on its GameObject as their time passes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
    }

    public sealed class AnimationClip : Object
    {
        [NonSerialized] readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events => m_Events.ToArray();
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
        internal List<AnimationEvent> list => m_Events;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal float len, norm;
        public float length => len;
        public float normalizedTime => norm;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] AnimationClip m_Clip;
        [NonSerialized] float m_Time;
        [NonSerialized] int m_NextEvent;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = null;
            // States are matched by clip name in this stub; in the engine a state's name is set in
            // the controller and need not match its clip's name.
            foreach (var c in runtimeAnimatorController?.animationClips ?? new AnimationClip[0]) if (c != null && c.name == stateName) { clip = c; break; }
            if (clip == null) { Debug.LogWarning("Animator.Play: state not found: " + stateName); return; }
            if (clip == m_Clip && float.IsNegativeInfinity(normalizedTime)) return;
            m_Clip = clip;
            m_Time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * clip.length;
            m_NextEvent = 0;
            while (m_NextEvent < clip.list.Count && clip.list[m_NextEvent].time < m_Time) m_NextEvent++;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            len = m_Clip?.length ?? 1f,
            norm = m_Clip == null || m_Clip.length <= 0 ? 0 : m_Time / m_Clip.length
        };

        // Called once a frame while enabled and active.
        internal void Advance(float dt)
        {
            var clip = m_Clip;
            if (clip == null) return;
            m_Time = Math.Min(m_Time + dt * speed, clip.length);
            while (clip == m_Clip && m_NextEvent < clip.list.Count && clip.list[m_NextEvent].time <= m_Time + 1e-5f)
            {
                var e = clip.list[m_NextEvent++];
                try { FireEvent(e); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        // Calls the event's function on each MonoBehaviour of the GameObject with the parameter its method takes.
        void FireEvent(AnimationEvent e)
        {
            bool found = false;
            foreach (var c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = Reflect.FindMethod(c.GetType(), e.functionName, -1);
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length > 1) continue;
                found = true;
                object[] args = null;
                if (ps.Length == 1)
                {
                    var t = ps[0].ParameterType;
                    // Any other parameter type gets null in this stub; the engine also passes
                    // objectReferenceParameter to Object parameters and intParameter to enum
                    // parameters.
                    args = new[] { t == typeof(string) ? e.stringParameter : t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter
                        : t == typeof(AnimationEvent) ? e : (object)null };
                }
                Reflect.Call(m, c, args);
            }
            if (!found)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + name + "' has no receiver!");
        }
    }
}
