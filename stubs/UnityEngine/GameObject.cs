// Stand-in for the engine's GameObject: name, tag, active state, components, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_Active = true;
        /// <summary>
        /// Any string is stored here and compared as it is, while the engine raises an error when
        /// the tag being set is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            Attach(new Transform());
            if (register) Engine.Register(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t) { m_Transform = t; components.Insert(0, t); }
            else components.Add(c);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !destroyed && m_Active && (m_Transform.parent is null || m_Transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            m_Active = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return m_Transform as RectTransform ?? ((RectTransform)m_Transform.ReplaceWith(new RectTransform()));
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Sync(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var child in go.m_Transform.children) Collect(child.gameObject, includeInactive, list);
        }

        internal T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = Reflect.FindMethod(c.GetType(), methodName, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                { found = true; Call(m, c, new[] { value }); continue; }
                m = Reflect.FindMethod(c.GetType(), methodName, 0);
                if (m != null) { found = true; Call(m, c, null); }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static void Call(System.Reflection.MethodInfo m, Component c, object[] args)
        {
            try { Reflect.Call(m, c, args); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
