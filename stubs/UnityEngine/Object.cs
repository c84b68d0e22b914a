// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): only what the game's scripts call. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Anything that is neither a GameObject nor a Component, such as a Material, comes
            // back as the same instance rather than a copy, unlike Unity's Instantiate, which
            // duplicates it.
            if (source == null) return original;
            GameObject copy = Cloner.CloneHierarchy(source);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            copy.Wake();
            if (original is Component oc) return copy.components[source.components.IndexOf(oc)];
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            // The root of the hierarchy is kept rather than the given object, while Unity accepts
            // only root objects here and warns otherwise.
            GameObject root = go;
            while (root.transform.parent != null) root = root.transform.parent.gameObject;
            root.keptOnLoad = true;
        }
    }

    /// <summary>Copies a GameObject hierarchy with its components, pointing references inside it at the copies.</summary>
    static class Cloner
    {
        public static bool Busy;

        public static GameObject CloneHierarchy(GameObject source)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Busy = true;
            try
            {
                GameObject copy = CopyObjects(source, null, map);
                foreach (var pair in map)
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                return copy;
            }
            finally { Busy = false; }
        }

        static GameObject CopyObjects(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.tag = source.tag;
            go.activeSelfField = source.activeSelfField;
            go.isPrefab = false;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.position = source.transform.position;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component comp in source.components)
            {
                if (comp is Transform) continue;
                var c = (Component)Activator.CreateInstance(comp.GetType(), true);
                go.Attach(c);
                map[comp] = c;
            }
            if (parent != null) go.transform.SetParent(parent.transform);
            else EngineHost.AddToScene(go);
            foreach (Transform child in source.transform.children.ToList())
                CopyObjects(child.gameObject, go, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
            Deserialize(to);
        }

        /// <summary>As Unity loads a component: serialized strings, arrays and lists are never null.</summary>
        internal static void Deserialize(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Events.UnityEventBase e) return e.CloneWith(map);
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            // Lists and plain serializable objects pass through unchanged, so the copy shares them
            // with the source, whereas Unity's Instantiate gives the clone its own copies of
            // serialized lists and classes.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool keptOnLoad;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] internal string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            objectName = name;
            Attach(rect ? new RectTransform() : new Transform());
            if (inScene) EngineHost.AddToScene(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform { get { ThrowIfDestroyed(); return (Transform)components[0]; } }

        /// <summary>As the engine does when a destroyed object is used.</summary>
        void ThrowIfDestroyed()
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
        }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return tagField; } set { tagField = value; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }
        internal bool InScene { get { return !destroyed && !isPrefab; } }

        internal void MarkPrefab(bool prefab)
        {
            isPrefab = prefab;
            foreach (Transform child in transform.children) child.gameObject.MarkPrefab(prefab);
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            if (value) Wake();
        }

        /// <summary>Runs Awake on components of this hierarchy that are now active and never woke.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy || isPrefab) return;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.DoAwake();
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelfField) child.gameObject.Wake();
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeSelfField) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.Deserialize(c);
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform)) MakeRect();
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !isPrefab) mb.DoAwake();
            return c;
        }

        void MakeRect()
        {
            Transform old = transform;
            var rect = new RectTransform { go = this };
            rect.position = old.position; rect.rotation = old.rotation; rect.localScale = old.localScale;
            Transform parent = old.parent;
            foreach (Transform child in old.children.ToList()) child.parentField = rect;
            rect.children.AddRange(old.children);
            if (parent != null) { int i = parent.children.IndexOf(old); parent.children[i] = rect; rect.parentField = parent; }
            components[0] = rect;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) EngineHost.Send(mb, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            // Only exact names match, while Unity's Find also accepts a path with '/' separators.
            return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        /// <summary>Engine components (agents, animators) advance here once a frame.</summary>
        internal virtual void EngineTick(float deltaTime) { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        internal void DoAwake()
        {
            if (awoken) return;
            awoken = true;
            EngineHost.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMethod(methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        MethodInfo FindMethod(string methodName)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            throw new MissingMethodException(GetType().Name, methodName);
        }

        public void Invoke(string methodName, float time) { EngineHost.Invoke(this, FindMethod(methodName), time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.Invoke(this, FindMethod(methodName), time, repeatRate); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position, rotation and scale are stored as world values with no local counterpart, so
        /// moving a parent leaves its children where they are, unlike Unity, where children follow
        /// their parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Transform parent { get { return parentField; } set { SetParent(value); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// worldPositionStays is ignored, and because positions are world values the object never
        /// moves on reparenting, while Unity with false keeps the local values instead.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentField != null) parentField.children.Remove(this);
            else EngineHost.RemoveRoot(go);
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
                go.MarkPrefab(p.go.isPrefab);
                if (!Cloner.Busy) go.Wake();
            }
            else EngineHost.AddToScene(go);
        }

        public Transform Find(string childName)
        {
            // Only direct children are searched, by exact name, while Unity's Transform.Find also
            // takes a path through descendants.
            return children.FirstOrDefault(c => c.name == childName && !c.destroyed);
        }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }
    }

    public sealed class RectTransform : Transform { }
}
