// Stand-in for Unity's player loop (scenes, messages, frames, Invoke and coroutines), Time, Application and the small static services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // The host's side of the engine: it registers scene builders by name and runs frames of 1/30 s.
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        const float FixedStep = 0.02f;

        class Timer { public double at; public float repeat; public MonoBehaviour owner; public string method; public Action act; }
        class Routine { public MonoBehaviour owner; public IEnumerator body; public string name; public double at; public int frame; }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static List<Action> later = new List<Action>();
        static bool building;
        static string levelToLoad;
        static float fixedTime;
        internal static double now;
        internal static string loadedLevel;

        static int frameCount;

        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            objects.RemoveAll(o => o.destroyed);
            // Every frame advances a fixed 1/30 s scaled by timeScale, unlike Unity, where
            // deltaTime follows the real frame time.
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action a in due) a();
            RunStarts();
            for (fixedTime += Time.deltaTime; fixedTime >= FixedStep - 1e-5f; fixedTime -= FixedStep)
            {
                float frameDelta = Time.deltaTime;
                Time.deltaTime = FixedStep;
                Broadcast("FixedUpdate");
                Physics.Step(FixedStep);
                Time.deltaTime = frameDelta;
            }
            RunStarts();
            Broadcast("Update");
            RunTimers();
            RunRoutines();
            Broadcast("LateUpdate");
            Renderer.CheckVisibility();
            if (levelToLoad != null) LoadNow();
        }

        internal static void Later(Action a) { later.Add(a); }
        internal static void LoadLevel(string sceneName) { levelToLoad = sceneName; }

        // At the end of the frame the old scene goes; the new one is built, then woken.
        static void LoadNow()
        {
            string sceneName = levelToLoad;
            levelToLoad = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            }
            objects.RemoveAll(o => o.destroyed);
            timers.Clear();
            routines.Clear();
            toStart.Clear();
            loadedLevel = sceneName;
            building = true;
            try { scenes[sceneName](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy) Wake(go);
            }
        }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                for (int i = 0; i < go.components.Count; i++)
                {
                    if (go.components[i] is T t && !t.destroyed) yield return t;
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().ToList())
            {
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, message, null);
            }
        }

        static void RunStarts()
        {
            MonoBehaviour[] pending = toStart.ToArray();
            toStart.Clear();
            foreach (MonoBehaviour b in pending)
            {
                if (b.destroyed || b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start", null);
            }
        }

        // Calls a method by name on a script, private ones included, as Unity's messages do.
        internal static object Call(MonoBehaviour b, string name, object arg)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeSelf) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject go in Tree(child.gameObject, activeOnly)) yield return go;
            }
        }

        static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed) Wake(b);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed)
            {
                Call(b, "OnEnable", null);
                toStart.Add(b);
            }
        }

        internal static void Added(MonoBehaviour b)
        {
            // While a scene is being built, scripts added to an active object are not woken until
            // the builder returns. Unity, by contrast, calls Awake inside AddComponent.
            if (!building && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Instantiated(GameObject go)
        {
            if (go.activeInHierarchy) foreach (GameObject g in Tree(go, true).ToList()) Wake(g);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.enabled) Wake(b);
            else Call(b, "OnDisable", null);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            bool wasActive = go.activeInHierarchy;
            go.isActive = value;
            if (building || wasActive == go.activeInHierarchy) return;
            if (value)
            {
                foreach (GameObject g in Tree(go, true).ToList()) Wake(g);
                return;
            }
            foreach (GameObject g in Tree(go, false).ToList())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.awoken && b.enabled && !b.destroyed) Call(b, "OnDisable", null);
                }
            }
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var disable = new List<MonoBehaviour>();
            var awake = new List<MonoBehaviour>();
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go, false).ToList())
                {
                    bool active = g.activeInHierarchy;
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                        {
                            awake.Add(b);
                            if (active && b.enabled) disable.Add(b);
                        }
                        c.destroyed = true;
                    }
                }
                go.transform.Attach(null);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    awake.Add(b);
                    if (b.enabled && c.gameObject.activeInHierarchy) disable.Add(b);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            foreach (MonoBehaviour b in disable) Call(b, "OnDisable", null);
            foreach (MonoBehaviour b in awake) Call(b, "OnDestroy", null);
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat, Action act)
        {
            timers.Add(new Timer { at = now + delay, repeat = repeat, owner = owner, method = method, act = act });
        }

        internal static void CancelTimers(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.OrderBy(x => x.at).ToList())
            {
                if (!timers.Contains(t) || t.at > now + 1e-6) continue;
                if (!ReferenceEquals(t.owner, null) && t.owner.destroyed)
                {
                    timers.Remove(t);
                    continue;
                }
                if (t.repeat > 0f) t.at += t.repeat;
                else timers.Remove(t);
                if (t.act != null) t.act();
                else Call(t.owner, t.method, null);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => ReferenceEquals(r.owner, owner) && r.name == name);
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            // Only WaitForSeconds delays a routine here; any other yielded value resumes it next
            // frame. The returned Coroutine is empty, so yielding another routine does not wait
            // for it as Unity would.
            r.at = now + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
            r.frame = frameCount;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.frame >= frameCount || r.at > now + 1e-6) continue;
                if (r.owner.destroyed || !Step(r)) routines.Remove(r);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        /// <summary>
        /// This is fixed at 0.02 with no setter, unlike Unity, where fixedDeltaTime can be
        /// assigned.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // A desktop player unless the host says otherwise.
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
    }

    public static class Resources
    {
        /// <summary>
        /// This does nothing here, unlike Unity, which unloads unused assets and returns an
        /// operation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    // Editor drawing: there is nothing to draw on here.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
        public static void Save() { }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum KeyCode { None, F }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    // Input state that the host sets.
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetTouches(params Touch[] current) { touches = current; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
