// Stand-in for Unity's player loop: lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnApplicationQuit), coroutines, Invoke, deferred Destroy and the frame clock (Time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>Runs the frames. The player calls Frame; tests may call it too.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static int frameCount { get; private set; }
        /// <summary>Runs after each frame (the console's devices reset here).</summary>
        public static event Action FrameEnded;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public int startFrame;
            public float until;
            public Coroutine handle = new Coroutine();
        }

        static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            return m;
        }

        /// <summary>Sends a message by name; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                // Any message whose method returns an enumerator is started as a coroutine here,
                // Awake, OnEnable and Update included. Unity does this only for messages that may
                // be coroutines, such as Start, and never for Awake or Update.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException);
            }
        }

        internal static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Adopt(MonoBehaviour mb) => behaviours.Add(mb);

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var ch in go.transform.children.ToList())
                if (ch.gameObject.activeSelf)
                    foreach (var g in Subtree(ch.gameObject)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (var g in Subtree(go).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(mb);
                    else if (mb.awoken)
                    {
                        routines.RemoveAll(r => r.owner == mb);
                        if (mb.enabled) Call(mb, "OnDisable");
                    }
                }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        /// <summary>Runs the routine to its next wait; nested enumerators run in place.</summary>
        static void Step(Routine r)
        {
            r.wait = null;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    r.stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = cur;
                r.startFrame = frameCount;
                if (cur is WaitForSeconds w) r.until = Time.time + w.seconds;
                return;
            }
            r.handle.done = true;
            routines.Remove(r);
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= r.until;
                case Coroutine c: return !endOfFrame && c.done;
                case Networking.UnityWebRequestAsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && frameCount > r.startFrame;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && Ready(r, endOfFrame)) Step(r);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add(new Invocation { target = mb, method = method, at = Time.time + time });

        internal static void Destroy(Object o)
        {
            if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>One frame: Start for new behaviours, Invoke, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines, then deferred destruction.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (var mb in behaviours.ToList())
                if (mb.awoken && !mb.started && Live(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                var m = Method(inv.target.GetType(), inv.method);
                try { m?.Invoke(inv.target, null); }
                catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException); }
            }
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Call(mb, "Update");
            RunRoutines(false);
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Call(mb, "LateUpdate");
            RunRoutines(true);
            foreach (var o in toDestroy.ToList()) Remove(o);
            toDestroy.Clear();
            FrameEnded?.Invoke();
        }

        /// <summary>
        /// No OnDestroy message is sent when an object or component is destroyed here. Unity calls
        /// OnDestroy on each destroyed behaviour that had been awoken.
        /// </summary>
        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                foreach (var g in All(go)) Kill(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && Live(mb)) Call(mb, "OnDisable");
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else o.destroyed = true;
        }

        static IEnumerable<GameObject> All(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(ch => All(ch.gameObject)));

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            roots.Remove(g);
            foreach (var c in g.components) Forget(c);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                routines.RemoveAll(r => r.owner == mb);
                invokes.RemoveAll(i => i.target == mb);
            }
        }

        /// <summary>Quitting: OnApplicationQuit to every live behaviour (not prefab assets or inactive
        /// objects), then the prefs are written.</summary>
        public static void Quit()
        {
            foreach (var mb in behaviours.ToList())
                if (Live(mb)) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>The scene's objects in creation order (for the console's display).</summary>
        public static IEnumerable<GameObject> SceneRoots() =>
            roots.Where(g => !g.destroyed && !g.asset && g.transform.parent == null).ToList();
    }
}
