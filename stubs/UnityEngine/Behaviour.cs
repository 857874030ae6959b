// Stands in for the Unity engine's behaviours, coroutines, Time and player loop (EngineHost is the stand-in's own driver).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get { return on; } set { if (on == value) return; on = value; Sync(); } }
        public bool isActiveAndEnabled { get { return on && !destroyed && go.activeInHierarchy; } }
    }

    /// <summary>Script component: Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy are called by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        internal override void Sync()
        {
            if (destroyed) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; EngineHost.Send(this, "Awake"); }
            bool live = isActiveAndEnabled;
            if (live != enableSent) { enableSent = live; EngineHost.Send(this, live ? "OnEnable" : "OnDisable"); }
            if (!go.activeInHierarchy) StopAllCoroutines();
        }

        /// <summary>Runs the routine up to its first yield now; fails (null) on an inactive object, as the engine does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this && c.routine == routine) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this) c.done = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Send(o, "Awake");
            EngineHost.Send(o, "OnEnable");
            return o;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done, atEnd;
        internal int frame;
        internal float until;
        internal object wait;
        internal Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        /// <summary>Resumes the routine and notes what it waits for next; a nested IEnumerator runs as its own coroutine.</summary>
        internal void Step()
        {
            while (!done)
            {
                bool more = false;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); }
                if (done) return;
                if (!more)
                {
                    done = true;
                    Coroutine w = waiter;
                    waiter = null;
                    if (w != null) w.Step();
                    return;
                }
                object y = routine.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) y = owner.StartCoroutine(nested);
                wait = y;
                frame = Time.frameCount + 1;
                atEnd = y is WaitForEndOfFrame;
                if (atEnd && EngineHost.inFrame && !EngineHost.atEnd) frame = Time.frameCount;
                WaitForSeconds s = y as WaitForSeconds;
                if (s != null) until = Time.time + s.seconds;
                Coroutine c = y as Coroutine;
                if (c == null) return;
                if (!c.done) { c.waiter = this; return; }
            }
        }

        internal bool Ready(bool endPass)
        {
            if (done || Time.frameCount < frame) return false;
            if (atEnd || endPass) return atEnd && endPass;
            if (wait is Coroutine) return false;
            if (wait is WaitForSeconds) return Time.time >= until;
            WWW w = wait as WWW;
            return w == null || w.isDone;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Not a wall clock: this is the sum of the deltas passed to RunFrame, whereas Unity
        /// reports the real time elapsed since the player started.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // deltaTime is not capped here, while Unity limits it to Time.maximumDeltaTime. One
            // long frame therefore adds its full length to deltaTime and time.
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    /// <summary>The stand-in's player loop: set up the paths once, then run frames.</summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        internal static bool inFrame, atEnd;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>Set when the game calls Application.Quit; the host decides when to stop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Points Application's paths at the project's assets folder and forgets loaded resources.</summary>
        public static void Initialize(string assetsPath)
        {
            Application.dataPath = Path.GetFullPath(assetsPath);
            Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
            // Persistent data goes under the system's temp folder, not the per-application data
            // folder that Unity picks for each platform.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProjectM");
            Directory.CreateDirectory(Application.persistentDataPath);
            Resources.Reset();
            PlayerPrefs.data = null;
        }

        public static void RunFrames(int n, float deltaTime) { for (int i = 0; i < n; i++) RunFrame(deltaTime); }

        /// <summary>One frame: Start (first time), Update, coroutines, LateUpdate, end-of-frame coroutines, then due destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            inFrame = true;
            atEnd = false;
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                IEnumerator e = Send(b, "Start") as IEnumerator;
                if (e != null) b.StartCoroutine(e);
            }
            // FixedUpdate, OnGUI and physics messages are never sent by this loop, unlike Unity's
            // player loop, which calls them.
            Each(list, "Update");
            StepCoroutines(false);
            Each(list, "LateUpdate");
            atEnd = true;
            StepCoroutines(true);
            List<KeyValuePair<Object, float>> due = doomed.FindAll(d => d.Value <= Time.time);
            doomed.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) DestroyNow(d.Key);
            inFrame = false;
        }

        static void Each(MonoBehaviour[] list, string method)
        {
            foreach (MonoBehaviour b in list) if (b.started && b.isActiveAndEnabled) Send(b, method);
        }

        static void StepCoroutines(bool endPass)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(endPass)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Calls the target's parameterless method of that name (any visibility), logging what it throws.</summary>
        internal static object Send(object target, string method)
        {
            var key = new KeyValuePair<Type, string>(target.GetType(), method);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = key.Key; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Brings the life cycle of every behaviour in the tree in line with its state.</summary>
        internal static void Sync(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) c.Sync();
            foreach (Transform t in g.transform.children.ToArray()) Sync(t.go);
        }

        /// <summary>Destroys now: OnDisable then OnDestroy (for woken behaviours) through the tree, then detaches it.</summary>
        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is ignored without a message here; Unity refuses it and logs
            // an error.
            if (obj == null || obj is Transform) return;
            GameObject g = obj as GameObject;
            // Other objects, such as ScriptableObject instances, are only marked destroyed and get
            // neither OnDisable nor OnDestroy, whereas Unity sends both to a ScriptableObject when
            // it is destroyed.
            if (g == null && !(obj is Component)) { obj.destroyed = true; return; }
            var comps = new List<Component>();
            if (g != null) Gather(g.transform, comps); else comps.Add((Component)obj);
            foreach (Component c in comps)
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.enableSent) { m.enableSent = false; Send(m, "OnDisable"); }
            }
            foreach (Component c in comps)
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.awoken && !m.destroyed) Send(m, "OnDestroy");
            }
            if (g != null)
            {
                Transform p = g.transform.parentT;
                if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
            }
            else ((Component)obj).go.comps.Remove((Component)obj);
            foreach (Component c in comps)
            {
                c.destroyed = true;
                if (g != null) c.go.destroyed = true;
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) m.StopAllCoroutines();
            }
        }

        static void Gather(Transform t, List<Component> comps)
        {
            comps.AddRange(t.go.comps);
            foreach (Transform ch in t.children) Gather(ch, comps);
        }
    }
}
