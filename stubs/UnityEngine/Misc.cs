// Stand-in for the rest of UnityEngine that the scripts call: Application, Resources, PlayerPrefs,
// JsonUtility, WWW, textures, audio, physics ray, camera, input, animator, yield instructions,
// attributes and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get { return EngineHost.DataPath; } }
        public static string loadedLevelName { get { return EngineHost.CurrentScene; } }
        public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        internal float progressField;
        internal bool doneField;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get { return progressField; } }
        public bool isDone { get { return doneField; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadResource(path); }
    }

    public static class PlayerPrefs
    {
        // Read from the file at the first call of a fresh start, as the player reads what was saved.
        static Dictionary<string, JsonNode> loaded;
        static Dictionary<string, JsonNode> values { get { if (loaded == null) Reload(); return loaded; } }
        static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            loaded = new Dictionary<string, JsonNode>();
            if (!File.Exists(FilePath)) return;
            foreach (var pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                loaded[pair.Key] = pair.Value?.DeepClone();
        }
        static void Set(string key, JsonNode value)
        {
            values[key] = value;
            var obj = new JsonObject();
            foreach (var pair in values) obj[pair.Key] = pair.Value?.DeepClone();
            // The whole table is written to disk on every Set, whereas Unity writes PlayerPrefs
            // only on Save or when the application quits.
            File.WriteAllText(FilePath, obj.ToJsonString());
        }
        public static void SetInt(string key, int value) { Set(key, JsonValue.Create((double)value)); }
        public static void SetFloat(string key, float value) { Set(key, JsonValue.Create((double)value)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) ? (int)v.GetValue<double>() : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out var v) ? (float)v.GetValue<double>() : defaultValue; }
    }

    /// <summary>The immediate-mode GUI: what OnGUI draws is kept for the host (EngineHost.Drawn).</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) { EngineHost.Drawn.Add(text); }
    }

    /// <summary>JSON over public and [SerializeField] fields, as Unity's JsonUtility.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
        }

        public static string ToJson(object obj)
        {
            var o = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType())) o[f.Name] = ToNode(f.GetValue(obj));
            return o.ToJsonString();
        }
        static JsonNode ToNode(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case int i: return JsonValue.Create(i);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case System.Collections.IList list:
                    var a = new JsonArray();
                    foreach (object e in list) a.Add(ToNode(e));
                    return a;
                default: return JsonNode.Parse(ToJson(v));
            }
        }

        public static T FromJson<T>(string json)
        {
            JsonNode node;
            try { node = JsonNode.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
            return (T)FromNode(o, typeof(T));
        }
        static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValue<string>();
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t == typeof(int)) return (int)n.GetValue<double>();
            if (t == typeof(float)) return (float)n.GetValue<double>();
            if (t == typeof(double)) return n.GetValue<double>();
            if (t.IsArray)
            {
                JsonArray a = n.AsArray();
                Array arr = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(FromNode(a[i], t.GetElementType()), i);
                return arr;
            }
            object obj = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t))
                if (n.AsObject().TryGetPropertyValue(f.Name, out JsonNode v)) f.SetValue(obj, FromNode(v, f.FieldType));
            return obj;
        }
    }

    public sealed class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>A web request, answered at once by the stand-in server that serves the URL's host.</summary>
    public class WWW
    {
        internal static readonly Dictionary<string, Func<string, IDictionary<string, string>, string>> servers =
            new Dictionary<string, Func<string, IDictionary<string, string>, string>>();

        public string url { get; private set; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public Texture2D texture { get; private set; } = new Texture2D(8, 8);
        /// <summary>
        /// The request finishes inside the constructor, so isDone is always true and text or error
        /// is ready at once, unlike Unity's WWW, which completes over later frames.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            var fields = new Dictionary<string, string>(form?.fields ?? new Dictionary<string, string>());
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !servers.TryGetValue(uri.Host, out var serve))
            {
                error = "Cannot resolve destination host";
                return;
            }
            foreach (string pair in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                fields[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            text = serve(uri.AbsolutePath, fields) ?? "";
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set because there is no clip to end, while Unity clears it
        /// when playback finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>The camera looks straight down: screen x, y fall on world x, z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The camera's rotation, field of view and screen size play no part in this stub,
            // unlike Unity, which projects the point through the camera.
            return new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);
        }
    }

    /// <summary>A box of the given size centred on its object's position.</summary>
    public class Collider : Behaviour
    {
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    Vector3 p = go.transform.position, half = c.size / 2f;
                    // The ray's direction is ignored and only straight-down rays are handled. Each
                    // enabled collider is an unrotated box that can be hit only on its top face,
                    // when the origin lies above it. Unity casts along any direction against the
                    // real collider shapes.
                    if (Math.Abs(ray.origin.x - p.x) > half.x || Math.Abs(ray.origin.z - p.z) > half.z) continue;
                    float distance = ray.origin.y - (p.y + half.y);
                    if (distance < 0 || distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
                    hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, p.y + half.y, ray.origin.z), distance = distance, collider = c };
                    found = true;
                }
            }
            return found;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
        /// <summary>
        /// Buttons other than 0 always give false here, unlike Unity, which also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] float time;
        public float speed { get; set; } = 1f;
        public string state { get; private set; } = "";

        public void Play(string stateName) { state = stateName; time = 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// layerIndex is ignored, and normalizedTime is the elapsed time scaled by speed, not
        /// divided by any clip length, whereas in Unity 1 means one full pass through the state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = time }; }
        internal override void EngineTick(float deltaTime) { time += deltaTime * speed; }
    }

    public class WaitForSeconds
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds, until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>Marks a method that the legacy network may call by name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute { }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }

    /// <summary>Calls the public static methods of the C# class whose full name is the Java class name.</summary>
    public class AndroidJavaClass
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName, args); }

        object Call(string methodName, object[] args)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            return m.Invoke(null, args);
        }
    }
}
