// Stand-in for the Unity engine: the frame loop, messages, coroutines, object copies and scene
// loading. Its public members are the host's side: a program registers scene builders, loads the
// first scene and drives the frames, as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Component> s_components = new List<Component>();
        static List<Routine> s_routines = new List<Routine>();
        static List<KeyValuePair<Object, double>> s_delayed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_building, s_cloning;
        static double s_fixedTime;
        internal static double s_time;
        internal static int s_frame;

        /// <summary>Exceptions thrown by the scripts' calls; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised with the name of each scene that becomes the active one.</summary>
        public static event Action<string> SceneActivated;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static void DefineLayer(int layer, string name) { LayerMask.s_names[layer] = name; }

        /// <summary>A template object in no scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.m_prefab = true;
            return go;
        }

        /// <summary>Destroys everything and sets the clock, input and scenes back to a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToList()) DestroyNow(go);
            s_objects.Clear();
            s_components.Clear();
            s_routines.Clear();
            s_delayed.Clear();
            Exceptions.Clear();
            SceneActivated = null;
            SceneManager.Reset();
            Physics2D.Reset();
            Input.Reset();
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.deltaTime = 0f;
            Application.targetFrameRate = -1;
            s_time = s_fixedTime = 0;
            s_frame = 0;
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void ReleaseKey(KeyCode key) { Input.Release(key); }

        /// <summary>Runs the frames of the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameLength - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// At the default of -1, each frame here counts as 1/60 s of game time; Unity instead runs
        /// frames as fast as the platform allows and measures real time.
        /// </summary>
        static float FrameLength { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f; } }

        /// <summary>One frame: Start, FixedUpdate with physics, Update, coroutines, animators, LateUpdate, then
        /// the destroys and scene loads that were asked for.</summary>
        public static void Step()
        {
            s_frame++;
            Input.BeginFrame();
            float dt = FrameLength * Time.timeScale;
            Time.deltaTime = dt;
            s_time += dt;
            StartPass();
            while (s_fixedTime + Time.fixedDeltaTime <= s_time + 1e-6)
            {
                s_fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Pass("Update");
            RunRoutines();
            foreach (Component c in s_components.ToList())
                if (c is Animator a && a.isActiveAndEnabled && !a.m_go.InPrefab) a.Tick(dt);
            Pass("LateUpdate");
            foreach (var d in s_delayed.ToList())
                if (d.Value <= s_time + 1e-6) { s_delayed.Remove(d); DestroyNow(d.Key); }
            SceneManager.EndOfFrame();
            s_objects.RemoveAll(o => o.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every script, as Unity does when the player goes to the
        /// background (true) or comes back (false).</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationQuit to every script.</summary>
        public static void Quit() { Broadcast("OnApplicationQuit", null); }

        static void Broadcast(string message, object arg)
        {
            foreach (Component c in s_components.ToList())
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Send(mb, message, arg);
        }

        /// <summary>Every live component of the type in the loaded scenes, active or not.</summary>
        public static List<Component> FindAll(Type type)
        {
            return s_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed && !c.m_go.InPrefab).ToList();
        }

        // ---------------------------------------------------------------- registry and lifecycle

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            foreach (GameObject go in s_objects.ToList())
                if (!go.m_destroyed && !go.InPrefab && (includeInactive || go.activeInHierarchy)) yield return go;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_go = go;
            go.m_components.Add(c);
            s_components.Add(c);
        }

        static bool Deferred(GameObject go) { return s_building > 0 || s_cloning > 0 || go.InPrefab; }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b) || Deferred(c.m_go) || !c.m_go.activeInHierarchy) return;
            Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake", null);
            }
            if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && b.m_go.activeInHierarchy)
            {
                b.m_onEnabled = true;
                Send(b, "OnEnable", null);
            }
        }

        static void ActivateTree(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToList())
                if (c is Behaviour b && !c.m_destroyed) Wake(b);
            foreach (Transform child in go.m_transform.m_children.ToList())
                ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToList())
                if (c is Behaviour b && b.m_onEnabled)
                {
                    b.m_onEnabled = false;
                    Send(b, "OnDisable", null);
                }
            foreach (Transform child in go.m_transform.m_children.ToList())
                if (child.gameObject.m_activeSelf) DeactivateTree(child.gameObject);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive == now || Deferred(go)) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_awoken || !b.m_go.activeInHierarchy) return;
            if (b.m_enabled && !b.m_onEnabled) { b.m_onEnabled = true; Send(b, "OnEnable", null); }
            else if (!b.m_enabled && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable", null); }
        }

        static void StartPass()
        {
            foreach (Component c in s_components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.m_started || !mb.m_awoken || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                if (Send(mb, "Start", null) is IEnumerator routine) StartCoroutine(mb, routine);
            }
        }

        static void Pass(string message)
        {
            foreach (Component c in s_components.ToList())
                if (c is MonoBehaviour mb && mb.m_started && mb.isActiveAndEnabled) Send(mb, message, null);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            s_methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named method, private too, with or without its one argument.</summary>
        internal static object Send(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour) || c.m_destroyed) return null;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToList()) Send(c, name, arg);
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---------------------------------------------------------------- coroutines

        sealed class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public double Until;
            public int Frame;
            public Coroutine Handle = new Coroutine();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { Owner = owner };
            r.Stack.Push(routine);
            s_routines.Add(r);
            Advance(r);
            return r.Handle;
        }

        static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); r.Handle.m_done = true; return; }
                if (!more)
                {
                    r.Stack.Pop();
                    if (r.Stack.Count == 0) { r.Handle.m_done = true; return; }
                    continue;
                }
                object y = top.Current;
                r.Frame = s_frame;
                if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Wait = y;
                if (y is WaitForSeconds w) r.Until = s_time + w.m_seconds;
                return;
            }
        }

        static void RunRoutines()
        {
            foreach (Routine r in s_routines.ToList())
            {
                if (r.Handle.m_done || r.Owner.m_destroyed || !r.Owner.m_go.activeInHierarchy)
                {
                    r.Handle.m_done = true;
                    s_routines.Remove(r);
                    continue;
                }
                if (r.Frame == s_frame) continue;
                if (r.Wait is WaitForSeconds && s_time + 1e-5 < r.Until) continue;
                if (r.Wait is Coroutine c && !c.m_done) continue;
                if (r.Wait is AsyncOperation op && !op.isDone) continue;
                Advance(r);
                if (r.Handle.m_done) s_routines.Remove(r);
            }
        }

        // ---------------------------------------------------------------- copies

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            s_cloning++;
            GameObject copy;
            try
            {
                copy = CloneTree(src, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                copy.m_name = src.m_name + "(Clone)";
                copy.transform.position = position ?? src.transform.position;
                copy.transform.rotation = rotation ?? src.transform.rotation;
            }
            finally { s_cloning--; }
            if (s_building == 0 && s_cloning == 0) ActivateTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = src.m_transform is RectTransform ? new GameObject(src.m_name, typeof(RectTransform)) : new GameObject(src.m_name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            if (parent != null) go.m_transform.AttachRaw(parent);
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, nc);
                map[c] = nc;
            }
            foreach (Transform child in src.m_transform.m_children)
                CloneTree(child.gameObject, go.m_transform, map);
            return go;
        }

        static readonly object Skip = new object();

        // Copies what Unity serializes: every field of the engine's own classes, and the public or
        // [SerializeField] fields of the scripts.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(EngineHost).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v = DeepCopy(f.GetValue(from), map);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object DeepCopy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(DeepCopy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(DeepCopy(e, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map);
                return n;
            }
            return t.Assembly == typeof(EngineHost).Assembly ? v : Skip;
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            s_delayed.Add(new KeyValuePair<Object, double>(obj, s_time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !Deferred(go)) DeactivateTree(go);
                DestroyTree(go);
                Transform p = go.m_transform.m_parent;
                if (p != null) p.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable", null); }
                c.m_go.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            foreach (Transform child in go.m_transform.m_children.ToList()) DestroyTree(child.gameObject);
        }

        // ---------------------------------------------------------------- scenes

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!s_scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in s_objects.ToList())
                    if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_prefab && !go.m_dontDestroy) DestroyNow(go);
                s_routines.RemoveAll(r => r.Owner.m_destroyed);
                SceneManager.s_active = name;
                SceneActivated?.Invoke(name);
            }
            int first = s_objects.Count;
            s_building++;
            try { build(); }
            catch (Exception e) { Report(e); }
            finally { s_building--; }
            if (s_building > 0) return;
            var roots = new List<GameObject>();
            for (int i = first; i < s_objects.Count; i++)
            {
                GameObject root = s_objects[i].m_transform.root.gameObject;
                if (!roots.Contains(root)) roots.Add(root);
            }
            foreach (GameObject root in roots)
                if (!root.m_prefab) ActivateTree(root);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)EngineHost.s_time; } }
    }

    /// <summary>
    /// Only these codes exist in this stub, and their numeric values differ from Unity's KeyCode.
    /// </summary>
    public enum KeyCode { None, Space, LeftShift, LeftArrow, RightArrow, UpArrow, DownArrow, A, D, S, W, X }

    /// <summary>Keys are pressed and released by the host between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>(), s_pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        internal static void Press(KeyCode key) { if (s_held.Add(key)) s_pendingDown.Add(key); }
        internal static void Release(KeyCode key) { if (s_held.Remove(key)) s_pendingUp.Add(key); }

        internal static void BeginFrame()
        {
            s_down = s_pendingDown; s_up = s_pendingUp;
            s_pendingDown = new HashSet<KeyCode>(); s_pendingUp = new HashSet<KeyCode>();
        }

        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }

        internal static void Reset() { s_held.Clear(); s_pendingDown.Clear(); s_pendingUp.Clear(); s_down.Clear(); s_up.Clear(); }
    }

    public static class Application
    {
        static string s_dataPath;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>A folder under the user's data directory, unless the host points it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    // This path is under XDG_DATA_HOME or ~/.local/share and the folder is created
                    // on every read, unlike Unity, which on Linux uses a folder under
                    // ~/.config/unity3d named by company and product.
                    string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    if (string.IsNullOrEmpty(home))
                        home = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                    s_dataPath = System.IO.Path.Combine(home, "vampire-platformer");
                }
                System.IO.Directory.CreateDirectory(s_dataPath);
                return s_dataPath;
            }
            // Settable here, whereas Unity's persistentDataPath is read-only.
            set { s_dataPath = value; }
        }
    }

    public static class SystemInfo
    {
        static string s_id;

        /// <summary>Stable for this machine: its machine id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id != null) return s_id;
                foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    if (System.IO.File.Exists(f)) { s_id = System.IO.File.ReadAllText(f).Trim(); break; }
                return s_id = string.IsNullOrEmpty(s_id) ? Environment.MachineName : s_id;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and writable as fields, unlike Unity, where width and height are
        /// read-only properties of the real screen.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        /// <summary>
        /// Both Log and LogError print to standard output, LogError with an ERROR prefix, unlike
        /// Unity, which writes to its player log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>Editor drawing: draws nothing, no renderer is rebuilt.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string s_active = "";
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_queue = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_async = new List<KeyValuePair<string, AsyncOperation>>();

        public static Scene GetActiveScene() { return new Scene { name = s_active }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_queue.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        /// <summary>Its progress stops at 0.9 until allowSceneActivation; the load is then done at the
        /// end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            s_async.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (var a in s_async.ToList())
            {
                if (a.Value.progress < 0.9f) { a.Value.progress = 0.9f; continue; }
                if (!a.Value.allowSceneActivation) continue;
                s_async.Remove(a);
                EngineHost.LoadNow(a.Key, LoadSceneMode.Single);
                a.Value.progress = 1f;
                a.Value.isDone = true;
            }
            while (s_queue.Count > 0)
            {
                var next = s_queue[0];
                s_queue.RemoveAt(0);
                EngineHost.LoadNow(next.Key, next.Value);
            }
        }

        internal static void Reset() { s_queue.Clear(); s_async.Clear(); s_active = ""; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
