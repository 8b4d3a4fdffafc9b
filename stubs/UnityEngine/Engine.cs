// Stand-in for Unity's player loop, scene loading and time, run headless in virtual time (fixed 0.02 s frames).
// Engine is the stand-in's own entry point for the host and the tests; it is not a Unity type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pendingScene;
        internal static Scene activeScene = new Scene("", -1);
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Where the screen's lines go (the host prints them; tests may collect them).</summary>
        public static Action<string> Printer = Console.WriteLine;
        /// <summary>Exceptions thrown by the scripts' messages, as "Class.Method: message".</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Raised by Reset, so other stand-ins clear their static state.</summary>
        public static event Action Resetting;
        /// <summary>Raised at the start of each frame (network delivery).</summary>
        public static event Action FrameStarting;
        /// <summary>True: frames follow the wall clock (host); false: as fast as they can (tests).</summary>
        public static bool RealTime;
        public static bool QuitRequested { get; internal set; }

        public static void Print(string line) { Printer?.Invoke(line); }

        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }
        internal static void Register(GameObject go) { objects.Add(go); }

        public static GameObject Create(string name, GameObject parent = null, bool placeholder = false)
        {
            return new GameObject(name, parent == null ? null : parent.transform) { placeholder = placeholder };
        }
        public static GameObject CreatePrefab(string name) { return new GameObject(name, null, true); }

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
        internal static void RequestScene(string name) { pendingScene = name; }
        public static void LoadSceneNow(string name) { pendingScene = name; LoadPendingScene(); }

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); scenes.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear(); Errors.Clear();
            pendingScene = null; activeScene = new Scene("", -1);
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            QuitRequested = false;
            Input.Clear();
            PlayerPrefs.Reload();
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f && !QuitRequested) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end || QuitRequested) return condition();
                Frame();
            }
            return true;
        }

        public static void Frame()
        {
            long startTicks = clock.ElapsedTicks;
            // Each frame here lasts exactly FrameTime of scaled time: 0.02 s at timeScale 1, and 0
            // when timeScale is 0. In Unity, deltaTime is the measured length of the last frame,
            // so it varies from frame to frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            WWW.WaitPending();
            FrameStarting?.Invoke();
            Input.NextFrame();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
                if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate is sent exactly once per frame, followed by one physics step of an
            // unscaled FrameTime. Both therefore still run at timeScale 0. Unity instead runs
            // FixedUpdate zero or more times per frame to keep a fixed step in scaled time, and
            // stops it while timeScale is 0.
            foreach (MonoBehaviour b in live) if (Alive(b)) Send(b, "FixedUpdate");
            Physics2D.Step(FrameTime);
            foreach (MonoBehaviour b in live) if (Alive(b) && b.started) Send(b, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in live) if (Alive(b) && b.started) Send(b, "LateUpdate");
            // OnGUI is sent once per frame with no GUI event behind it. Unity calls it several
            // times per frame, once for each event such as layout and repaint.
            foreach (MonoBehaviour b in live) if (Alive(b) && b.started) Send(b, "OnGUI");
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            LoadPendingScene();
            if (RealTime)
            {
                double left = FrameTime - (clock.ElapsedTicks - startTicks) / (double)Stopwatch.Frequency;
                if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
            }
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (c is MonoBehaviour m && !m.destroyed) list.Add(m);
            return list;
        }

        /// <summary>Sends a message to every live behaviour (as the engine does for application events).</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours()) if (Alive(b)) Send(b, message, args);
        }

        static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null) return null;
            object[] actual = m.GetParameters().Length == args.Length ? args : new object[0];
            if (m.GetParameters().Length != actual.Length) return null;
            try { return m.Invoke(b, actual); }
            catch (TargetInvocationException e) { Report(b.GetType().Name + "." + message, e.InnerException); }
            return null;
        }

        public static void Report(string where, Exception e)
        {
            string line = where + ": " + e.GetType().Name + ": " + e.Message;
            string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(" in ")) ?? "";
            if (!Errors.Contains(line)) Print("[error] " + line + " " + frame.Trim());
            Errors.Add(line);
        }

        internal static void Awaken(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
            if (!b.destroyed && b.enabled) Send(b, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
            foreach (Transform child in go.transform) Activated(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, Time.time + t)); }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) { Print("[error] Scene '" + name + "' couldn't be loaded: it is not in the build list"); return; }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            activeScene = new Scene(name, index);
            Print("[scene] " + index + " " + name);
            scenes[index].build?.Invoke();
            SendToAll("OnLevelWasLoaded", index);
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = b, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            invokes.RemoveAll(i => i.target == (object)b && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour b, string method) { return invokes.Any(i => i.target == (object)b && i.method == method); }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time + 0.0001f).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                Send(i.target, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            var c = new Coroutine(b, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(c.owner.GetType().Name + " coroutine", e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                object y = c.routine.Current;
                if (y is WWW www && !www.isDone) continue;
                if (y is WaitForSeconds && Time.time < c.resumeAt) continue;
                if (y is Coroutine inner && !inner.done) continue;
                Step(c);
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Publish(copy);
            Activated(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, parent, true)
                { tag = source.tag, layer = source.layer, placeholder = source.placeholder, activeSelfFlag = source.activeSelfFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Publish(GameObject go)
        {
            go.isPrefab = false;
            Register(go);
            foreach (Transform child in go.transform) Publish(child.gameObject);
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            // Anything that is not part of the cloned tree, an array or a generic list is handed
            // over as the same reference, so the original and the copy share it. Unity serializes
            // fields of [Serializable] classes by value, so each copy gets its own instance. Unity
            // also skips fields of types it cannot serialize, such as Dictionary, which keep their
            // initializer value in the copy.
            return value;
        }
    }
}
