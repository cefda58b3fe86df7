// Stand-in for the engine's UnityEvent family: runtime listeners plus "persistent" listeners (an object and a
// method name, called by reflection) that Instantiate copies into the clone with the target remapped.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        // Host extra: a listener as the editor stores it (target object and method name), copied by Instantiate.
        public void AddPersistentListener(Object target, string methodName) => persistent.Add(new KeyValuePair<Object, string>(target, methodName));
        public void RemoveAllListeners() => runtime.Clear();

        protected void AddDelegate(Delegate d) { if (d != null) runtime.Add(d); }
        protected void RemoveDelegate(Delegate d) { int i = runtime.LastIndexOf(d); if (i >= 0) runtime.RemoveAt(i); }

        protected void InvokePersistent(object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.Key == null) continue;
                MethodInfo m = Reflect.FindMethod(p.Key.GetType(), p.Value, args.Length) ?? Reflect.FindMethod(p.Key.GetType(), p.Value, 0);
                if (m == null) { Debug.LogError("Persistent listener not found: " + p.Value); continue; }
                Reflect.Call(m, p.Key, m.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() { InvokePersistent(Array.Empty<object>()); foreach (UnityAction d in runtime.ToArray()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); foreach (UnityAction<T0> d in runtime.ToArray()) d(arg0); }
    }
}
