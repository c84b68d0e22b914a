// Stand-in for the Unity player loop: the scene's objects, frames (Start, Update, Invoke,
// coroutines, engine components, delayed Destroy), scene loads and the pointer. EngineHost is the
// hook that the example host and the tests use to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int resumeFrame;
        internal bool done;
    }

    public static class EngineHost
    {
        class Pending { public Object target; public float due; public bool timed; }
        class Invocation { public MonoBehaviour owner; public MethodInfo method; public float due; public float repeat; }
        class SceneEntry { public int index; public Action build; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Pending> destroys = new List<Pending>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, SceneEntry> scenes = new Dictionary<string, SceneEntry>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string levelToLoad;
        static string dataPath;

        internal static int frameCount;
        internal static bool mouseDown, tapPending, pointerOverUI;
        internal static Vector3 mousePosition;

        /// <summary>Errors logged by Debug.LogError, including exceptions thrown by scripts.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>When set, Debug.Log writes nothing; errors are still written.</summary>
        public static bool Quiet;
        public static bool QuitRequested;
        /// <summary>The texts that OnGUI drew in the last frame.</summary>
        public static readonly List<string> Drawn = new List<string>();
        public static string CurrentScene = "";
        public static int CurrentSceneIndex;
        /// <summary>The frame step the host uses when it gives none, in seconds.</summary>
        public static float Step = 1f / 30f;

        /// <summary>Where Application.persistentDataPath points: the setting, else $UNITY_PERSISTENT_DATA_PATH, else ~/.game-data.</summary>
        public static string DataPath
        {
            get
            {
                // Unity's persistent path is fixed by the platform and the project settings. This
                // stub takes the path set here, else the environment variable, else a home folder,
                // and creates that folder on every read.
                string path = dataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>Forgets every object, scene, routine and resource, and restores time, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects().ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            roots.Clear(); routines.Clear(); invocations.Clear(); destroys.Clear(); loads.Clear();
            scenes.Clear(); resources.Clear(); Errors.Clear(); Drawn.Clear();
            levelToLoad = null; CurrentScene = ""; CurrentSceneIndex = 0;
            mouseDown = tapPending = pointerOverUI = false; mousePosition = Vector3.zero;
            QuitRequested = false;
            Time.Reset();
            WWW.servers.Clear();
            OtherPhone.Reset();
            Networking.NetworkManager.Reset();
            PlayerPrefs.Reload();
        }

        // ---- objects -------------------------------------------------------------------------

        /// <summary>Makes an object outside the scene, as a prefab asset: never found or updated until cloned.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components.Contains(typeof(RectTransform)), false);
            go.isPrefab = true;
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) go.AddComponent(t);
            return go;
        }

        /// <summary>Hands the web requests for a host to a stand-in server: (path, fields) gives the reply.</summary>
        public static void Serve(string host, Func<string, IDictionary<string, string>, string> handler) { WWW.servers[host] = handler; }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object LoadResource(string path) { return resources.TryGetValue(path, out var o) ? o : null; }

        internal static void AddToScene(GameObject go)
        {
            if (!go.isPrefab && !roots.Contains(go)) roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Every live object of the scene, parents before children, inactive ones too.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in roots.ToList()) Gather(root, all);
            return all;
        }
        static void Gather(GameObject go, List<GameObject> all)
        {
            if (go.destroyed || go.isPrefab) return;
            all.Add(go);
            foreach (Transform child in go.transform.children.ToList()) Gather(child.gameObject, all);
        }

        // ---- scenes --------------------------------------------------------------------------

        /// <summary>Registers the builder of a scene; its build index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = new SceneEntry { index = scenes.Count, build = build };
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name) { DoLoad(name); }

        internal static void RequestLevel(string name) { levelToLoad = name; }
        internal static void AddLoad(AsyncOperation op) { loads.Add(op); }

        static void DoLoad(string name)
        {
            List<GameObject> unloaded = roots.Where(r => !r.keptOnLoad).ToList();
            foreach (GameObject go in SceneObjects().Where(g => unloaded.Contains(Root(g))).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken) Send(mb, "OnDestroy");
            foreach (GameObject root in unloaded) DestroyNow(root, false);
            CurrentScene = name;
            if (scenes.TryGetValue(name, out SceneEntry entry))
            {
                CurrentSceneIndex = entry.index;
                entry.build();
            }
            else
            {
                // Unlike Unity, which logs this error and leaves the current scene loaded, this
                // stub has already destroyed the scene's objects by this point. It still sets
                // CurrentScene to the missing name and sends OnLevelWasLoaded with index -1.
                CurrentSceneIndex = -1;
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            }
            Networking.NetworkManager.SceneLoaded();
            foreach (GameObject go in SceneObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                        Send(mb, "OnLevelWasLoaded", CurrentSceneIndex);
        }

        // ---- frames --------------------------------------------------------------------------

        public static void Frame() { Frame(Step); }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.Advance(dt);
            mouseDown = tapPending;
            tapPending = false;
            RunDestroys(false);

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                    Send(mb, "Update");

            RunInvokes();
            RunCoroutines();
            Drawn.Clear();
            // Unity may call OnGUI several times a frame, once per GUI event such as layout and
            // repaint. This stub calls it exactly once per frame, after the coroutines.
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                    Send(mb, "OnGUI");
            foreach (GameObject go in SceneObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (!(c is Behaviour b) || b.enabled) c.EngineTick(Time.deltaTime);

            foreach (AsyncOperation op in loads.ToList())
            {
                if (op.progressField >= 0.9f && op.allowSceneActivation)
                {
                    loads.Remove(op);
                    DoLoad(op.sceneName);
                    op.progressField = 1f;
                    op.doneField = true;
                }
                else op.progressField = Mathf.Min(op.progressField + 0.3f, 0.9f);
            }

            RunDestroys(true);
            if (levelToLoad != null)
            {
                string level = levelToLoad;
                levelToLoad = null;
                DoLoad(level);
            }
            mouseDown = false;
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Step) Frame(Step);
        }

        /// <summary>Runs frames until the condition holds, for at most maxSeconds of real time; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += Step)
            {
                if (condition()) return true;
                Frame(Step);
            }
            return condition();
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        /// <summary>Calls the script's method of that name, as Unity sends a message; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null,
                        args.Select(a => a.GetType()).ToArray(), null);
                messages[key] = m;
            }
            if (m == null) return;
            Guard(mb, message, () =>
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            });
        }

        /// <summary>Runs a script callback; an exception is logged as Unity logs it, and the frame goes on.</summary>
        internal static void Guard(Object owner, string what, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + " in " + owner.GetType().Name + "." + what + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        // ---- input ---------------------------------------------------------------------------

        /// <summary>Taps the screen point during the next frame, over the UI or not.</summary>
        public static void Tap(float x, float y, bool overUI = false)
        {
            Pointer(x, y, overUI);
            tapPending = true;
        }

        /// <summary>Moves the pointer, as a finger held on the screen does during a drag.</summary>
        public static void Pointer(float x, float y, bool overUI = false)
        {
            mousePosition = new Vector3(x, y, 0);
            pointerOverUI = overUI;
        }

        // ---- coroutines and invokes ------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Object.Alive(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.go?.name) + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.waitingOn = null;
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                    if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                    if (y is WaitForSecondsRealtime r) r.until = Time.realtimeSinceStartup + r.seconds;
                    c.waitingOn = y;
                    c.resumeFrame = frameCount + 1;
                    return;
                }
            }
            catch (Exception e)
            {
                c.stack.Clear();
                Guard(c.owner, "coroutine", () => throw e);
            }
            c.done = true;
            routines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (frameCount < c.resumeFrame) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds w: return Time.time >= w.until - 1e-5f;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup >= r.until - 1e-5f;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    routines.Remove(c);
                    continue;
                }
                if (Ready(c)) Resume(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, MethodInfo method, float time, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invocations.ToList())
            {
                if (!Object.Alive(i.owner)) { invocations.Remove(i); continue; }
                if (i.due > Time.time + 1e-5f || !i.owner.gameObject.activeInHierarchy) continue;
                if (i.repeat < 0) invocations.Remove(i);
                else i.due += Math.Max(i.repeat, 1e-4f);
                Guard(i.owner, i.method.Name, () => i.method.Invoke(i.owner, null));
            }
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float t)
        {
            destroys.Add(new Pending { target = target, due = Time.time + t, timed = t > 0 });
        }

        /// <summary>At the end of a frame every due destroy; at its start only those asked for at once between frames.</summary>
        static void RunDestroys(bool endOfFrame)
        {
            foreach (Pending p in destroys.ToList())
                if (p.due <= Time.time + 1e-5f && (endOfFrame || !p.timed))
                {
                    destroys.Remove(p);
                    DestroyNow(p.target);
                }
        }

        static GameObject Root(GameObject go)
        {
            while (go.transform.parentField != null) go = go.transform.parentField.gameObject;
            return go;
        }

        static void DestroyNow(Object target, bool notify = true)
        {
            if (!Object.Alive(target)) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject, notify);
                if (notify)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken) Send(mb, "OnDestroy");
                Transform t = go.transform;
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                if (t.parentField != null) t.parentField.children.Remove(t);
                roots.Remove(go);
            }
            else if (target is Component comp)
            {
                // Unity refuses to destroy a Transform and logs an error; this stub returns
                // without logging anything.
                if (comp is Transform) return;
                if (comp is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else target.destroyed = true;
        }
    }
}
