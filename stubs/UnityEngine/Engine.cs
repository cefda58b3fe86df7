// Stand-in for the engine's player loop: object registry, life-cycle messages, coroutines, Invoke timers,
// 2D collisions, animators and end-of-frame destruction. Driven by EngineHost.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Engine
    {
        class Timer { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();

        internal static void Register(GameObject go) => all.Add(go);
        internal static int RootIndex(GameObject go) => all.Where(g => !g.destroyed && g.transform.parent is null).ToList().IndexOf(go);

        internal static IEnumerable<GameObject> Live() => all.Where(g => !g.destroyed).ToArray();

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in Live())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (!c.destroyed) yield return c;
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours() => ActiveComponents().OfType<MonoBehaviour>().ToArray();

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToArray())
                foreach (var g in Subtree(c.gameObject)) yield return g;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = Reflect.FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                var r = Reflect.Call(m, mb, args.Length == 0 ? null : args);
                if (r is IEnumerator e && message == "Start") mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Brings the behaviours of a (sub)tree in line with its active state: Awake once, then OnEnable,
        // or OnDisable and coroutines stopped.
        internal static void Sync(GameObject root, bool recursive = true)
        {
            foreach (var go in recursive ? Subtree(root) : new[] { root })
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed || !(c is Behaviour b)) continue;
                    if (go.activeInHierarchy)
                    {
                        var mb = b as MonoBehaviour;
                        if (!b.awoken) { b.awoken = true; if (mb != null) Send(mb, "Awake"); }
                        if (b.enabled && !b.enabledCalled && go.activeInHierarchy && !b.destroyed)
                        { b.enabledCalled = true; if (mb != null) Send(mb, "OnEnable"); }
                        else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; if (mb != null) Send(mb, "OnDisable"); }
                    }
                    else
                    {
                        if (b.enabledCalled) { b.enabledCalled = false; if (b is MonoBehaviour mb) Send(mb, "OnDisable"); }
                        if (b is MonoBehaviour m2) StopCoroutines(m2);
                    }
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == (object)owner) Finish(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && c.routine == routine) Finish(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner) Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Finish(c);
                    // Coroutines waiting on this one resume at once, as in the engine.
                    foreach (var waiter in coroutines.ToArray()) if (waiter.wait == c && !waiter.done) Step(waiter);
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is Coroutine other) return other.done;
            if (c.wait is WaitForSeconds) return Time.frameCount > c.waitFrame && Time.time >= c.resumeAt - 1e-5f;
            return Time.frameCount > c.waitFrame;
        }

        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !Ready(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                Step(c);
            }
        }

        // ---- Invoke timers ----
        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat) =>
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay, repeat = repeat });

        internal static void CancelTimers(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));

        internal static bool HasTimer(MonoBehaviour owner, string method) =>
            timers.Any(t => t.owner == (object)owner && (method == null || t.method == method));

        static void RunTimers()
        {
            foreach (var t in timers.OrderBy(t => t.due).ToArray())
            {
                if (!timers.Contains(t) || t.due > Time.time + 1e-5f) continue;
                if (!t.owner) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                var m = Reflect.FindMethod(t.owner.GetType(), t.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called."); continue; }
                try { Reflect.Call(m, t.owner, null); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                var mb = b as MonoBehaviour;
                if (b.enabledCalled) { b.enabledCalled = false; if (mb != null) Send(mb, "OnDisable"); }
                if (b.awoken && mb != null) Send(mb, "OnDestroy");
                if (mb != null) { StopCoroutines(mb); CancelTimers(mb, null); }
            }
            c.destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            var tree = Subtree(root).ToList();
            foreach (var go in tree)
                foreach (var c in go.components.ToArray()) if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; if (b is MonoBehaviour mb) Send(mb, "OnDisable"); }
            foreach (var go in tree)
            {
                foreach (var c in go.components.ToArray()) if (!c.destroyed) DestroyComponent(c);
                go.destroyed = true;
            }
            root.transform.parent?.children.Remove(root.transform);
            all.RemoveAll(g => g.destroyed);
        }

        static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.due <= Time.time + 1e-5f) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
        }

        // ---- the frame ----
        internal static void Frame()
        {
            // Unlike the engine's player loop, this frame never sends FixedUpdate or LateUpdate.
            // 2D physics also steps once per frame here, after Update, coroutines, timers and
            // animators, while the engine steps it on the fixed timestep that runs before Update.
            Time.Advance();
            foreach (var mb in ActiveBehaviours()) StartIfNeeded(mb);
            foreach (var mb in ActiveBehaviours())
            {
                if (!mb.enabledCalled || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                StartIfNeeded(mb);
                Send(mb, "Update");
            }
            StepCoroutines();
            RunTimers();
            foreach (var c in ActiveComponents().ToArray()) if (c is Animator a && a.enabled) a.Advance(Time.deltaTime);
            Physics2D.Step();
            foreach (var c in ActiveComponents().ToArray()) if (c is AudioSource s) s.Advance(Time.deltaTime);
            RunDestroys();
            Input.EndFrame();
        }

        static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.started || !mb.enabledCalled || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.started = true;
            Send(mb, "Start");
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in ActiveBehaviours()) if (!mb.destroyed) Send(mb, message, args);
        }

        internal static void Reset()
        {
            foreach (var go in all) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            all.Clear(); coroutines.Clear(); timers.Clear(); pendingDestroy.Clear();
        }
    }
}
