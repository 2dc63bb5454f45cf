// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, coroutines, Invoke,
// Destroy, scene loading, Time, Debug and Resources. The example (and tests) drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal interface IYieldWait { bool Done { get; } }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Jumps from 0.9 straight to 1 when done, whereas Unity's progress rises gradually while
        /// loading. allowSceneActivation below is never read: DoLoad activates the scene anyway,
        /// while Unity holds at 0.9 until it is set true.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation = true;
        public int priority;
        bool IYieldWait.Done { get { return isDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
        internal bool Holds(IEnumerator e) { return stack.Contains(e); }
    }

    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int deferAwake;
        static bool inFrame;
        static string pendingLevel;
        static AsyncOperation pendingOp;

        /// <summary>Systems the stand-ins run each frame: before Update (input, physics) and after Update (animations, tweens).</summary>
        public static event Action BeforeUpdate, AfterUpdate;
        /// <summary>Exceptions thrown by game code during callbacks; they are logged and play goes on, as on a device.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string LoadedLevel { get; private set; }

        class InvokeEntry { public MonoBehaviour target; public string method; public float at, repeat; }

        internal static void Register(GameObject go) { objects.Add(go); }
        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Marks a GameObject tree as an asset (a prefab or resource): never awakened, found or unloaded.</summary>
        public static T Asset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
            pendingAwake.RemoveAll(c => c.gameObject.isAsset);
            return obj;
        }

        /// <summary>Builds objects with their fields set before any Awake runs, as a loaded scene is.</summary>
        public static void Build(Action build)
        {
            deferAwake++;
            try { build(); } finally { deferAwake--; }
            FlushAwake();
        }

        internal static void QueueAwake(Component c)
        {
            if (c.gameObject.isAsset) return;
            pendingAwake.Add(c);
            if (deferAwake == 0) FlushAwake();
        }

        internal static void FlushAwake()
        {
            if (deferAwake > 0) return;
            while (pendingAwake.Count > 0)
            {
                Component[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in batch) Wake(c);
                foreach (Component c in batch) Enable(c);
            }
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake", null, false);
        }
        static void Enable(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.awoken || b.enabledCalled || !b.enabledValue || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.enabledCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable", null, false);
        }
        static void Disable(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable", null, false);
        }

        internal static void EnableChanged(Behaviour b) { if (b.enabledValue) Enable(b); else Disable(b); }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            Component[] all = go.GetComponentsInChildren<Component>(true);
            if (nowActive)
            {
                foreach (Component c in all) if (c.gameObject.activeInHierarchy) Wake(c);
                foreach (Component c in all) if (c.gameObject.activeInHierarchy) Enable(c);
            }
            else
                foreach (Component c in all)
                    if (!c.gameObject.activeInHierarchy)
                    {
                        Disable(c);
                        if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
                    }
        }

        // ---- messages by name -------------------------------------------------------------------

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }

        /// <summary>Calls a method by name (private too), with one argument if it takes one; starts it as a coroutine if it is one.</summary>
        internal static bool Call(Component c, string name, object arg, bool withArg)
        {
            MethodInfo m = (withArg ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0);
            if (m == null) return false;
            object r = Run(c, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
            if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
            return true;
        }

        internal static object Invoke(Component c, string name, object arg)
        {
            MethodInfo m = (arg != null ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0) ?? Find(c.GetType(), name, 1);
            if (m == null) throw new MissingMethodException(c.GetType().Name, name);
            return Run(c, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
        }

        static object Run(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ---------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitingOn = y;
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is IYieldWait) return ((IYieldWait)y).Done;
            // WaitForFixedUpdate, null and any other value resume in the next frame's update pass.
            // There is no fixed-step loop here, so FixedUpdate is never sent. Unity, by contrast,
            // resumes WaitForFixedUpdate after each physics step.
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co, endOfFrame) && !co.owner.destroyed) Step(co);
        }

        // ---- Invoke -------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Any(i => i.target == (object)target && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.Where(i => Time.time >= i.at).OrderBy(i => i.at).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.target.gameObject.activeInHierarchy || i.repeat <= 0) Call(i.target, i.method, null, false);
            }
        }

        // ---- Destroy ------------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Disable(c);
                if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
                Forget(c);
                c.gameObject.components.Remove(c);
                return;
            }
            Component[] all = go.GetComponentsInChildren<Component>(true);
            foreach (Component c in all) Disable(c);
            foreach (Component c in all) if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
            foreach (Component c in all) { Forget(c); c.destroyed = true; c.gameObject.destroyed = true; }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Component c in all) objects.Remove(c.gameObject);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb != null) { StopCoroutines(mb, r => true); CancelInvoke(mb, null); }
        }

        // ---- the frame ----------------------------------------------------------------------------

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(double dt)
        {
            inFrame = true;
            try
            {
                Time.Advance(dt);
                FlushAwake();
                foreach (MonoBehaviour b in Behaviours())
                    if (!b.started && b.enabledCalled && !b.destroyed) { b.started = true; Call(b, "Start", null, false); }
                if (BeforeUpdate != null) BeforeUpdate();
                foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enabledCalled && !b.destroyed) Call(b, "Update", null, false);
                RunInvokes();
                ResumeCoroutines(false);
                if (AfterUpdate != null) AfterUpdate();
                foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enabledCalled && !b.destroyed) Call(b, "LateUpdate", null, false);
                // OnGUI is sent once per frame here; Unity sends it several times per frame, once
                // for each GUI event such as layout and repaint.
                foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enabledCalled && !b.destroyed) Call(b, "OnGUI", null, false);
                ResumeCoroutines(true);
                foreach (KeyValuePair<Object, float> d in toDestroy.Where(d => Time.time >= d.Value).ToArray())
                {
                    toDestroy.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            finally { inFrame = false; Time.Tick(); }
            if (pendingLevel != null) DoLoad();
        }

        static MonoBehaviour[] Behaviours()
        {
            return objects.Where(g => !g.destroyed && !g.isAsset).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus...) to every active behaviour.</summary>
        public static void Broadcast(string method, object arg)
        {
            foreach (MonoBehaviour b in Behaviours()) if (b.gameObject.activeInHierarchy && !b.destroyed) Call(b, method, arg, true);
        }

        // ---- scenes -------------------------------------------------------------------------------

        internal static AsyncOperation LoadLevel(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not registered"); return new AsyncOperation { isDone = true }; }
            pendingLevel = name;
            pendingOp = new AsyncOperation();
            AsyncOperation op = pendingOp;
            if (!inFrame && LoadedLevel == null) DoLoad();
            return op;
        }

        static void DoLoad()
        {
            string name = pendingLevel;
            AsyncOperation op = pendingOp;
            pendingLevel = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isAsset && !g.destroyed).ToArray()) DestroyNow(go);
            toDestroy.RemoveAll(d => d.Key.destroyed);
            LoadedLevel = name;
            Build(scenes[name]);
            op.isDone = true;
        }

        /// <summary>Destroys every object, asset and scheduled call, and resets time: a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); Exceptions.Clear();
            pendingLevel = null; LoadedLevel = null; deferAwake = 0;
            Time.Reset();
            Resources.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is the sum of the frame steps passed to Frame, not a wall clock as in Unity, so it
        /// stands still between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// The same clock as time, never reset by a scene load, whereas Unity restarts this at each
        /// load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        static double unscaled, scaled, step, scaledStep;
        // A frame's steps, at its start; the clocks add them (in double) at its end (Tick), so that, as Unity's, they read the time
        // at a frame's start: 0 in the first, exactly n/30 s after n frames of 1/30 s.
        internal static void Advance(double dt)
        {
            step = dt; scaledStep = dt * timeScale;
            // dt is used as given; Unity clamps deltaTime to Time.maximumDeltaTime after a long
            // frame.
            unscaledDeltaTime = (float)step; deltaTime = (float)scaledStep;
            frameCount++;
        }
        internal static void Tick() { unscaledTime = (float)(unscaled += step); time = (float)(scaled += scaledStep); }
        internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = 0; unscaled = scaled = step = scaledStep = 0; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is ignored; in Unity the Editor uses it to highlight that object when
        /// the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// These draw calls and Break do nothing here; Unity draws the lines in the Scene view and
        /// Break pauses the Editor.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void Break() { }
    }

    // Resources are registered by the example (its prefabs and art) under their paths.
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
        public static void Register(string path, Object asset)
        {
            List<Object> l;
            if (!assets.TryGetValue(path, out l)) assets[path] = l = new List<Object>();
            l.Add(asset);
        }
        internal static void Clear() { assets.Clear(); }
        static IEnumerable<Object> At(string path)
        {
            foreach (KeyValuePair<string, List<Object>> p in assets)
                if (p.Key == path || p.Key.StartsWith(path + "/")) foreach (Object o in p.Value) yield return o;
        }
        static T As<T>(Object o) where T : Object
        {
            if (o is T) return (T)o;
            var go = o as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)go.GetComponent(typeof(T)) : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return At(path).Select(As<T>).Where(o => !ReferenceEquals(o, null)).ToArray(); }
        public static Object[] LoadAll(string path) { return At(path).ToArray(); }
        public static Object Load(string path) { List<Object> l; return assets.TryGetValue(path, out l) ? l[0] : null; }
        public static T Load<T>(string path) where T : Object { List<Object> l; return assets.TryGetValue(path, out l) ? l.Select(As<T>).FirstOrDefault(o => !ReferenceEquals(o, null)) : null; }
        public static Object Load(string path, Type t) { List<Object> l; return assets.TryGetValue(path, out l) ? l.FirstOrDefault(t.IsInstanceOfType) : null; }
        /// <summary>
        /// Frees nothing and is done at once; Unity unloads unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
