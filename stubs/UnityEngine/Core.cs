// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }
        /// <summary>
        /// Does nothing here, unlike Unity, where the object is kept alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.Snapshot())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) found.Add((T)(Object)go);
                foreach (Component c in go.ComponentSnapshot())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.enabled) continue;
                    T t = c as T;
                    if (t != null) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObject != null ? gameObject.GetComponent<T>() : default(T); }
        public T[] GetComponentsInChildren<T>() { return gameObject != null ? gameObject.GetComponentsInChildren<T>() : new T[0]; }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(routine); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class GameObject : Object
    {
        private static readonly object registryLock = new object();
        private static List<GameObject> registry = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool selfActive = true;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            lock (registryLock) registry.Add(this);
            if (components == null) return;
            foreach (Type t in components)
            {
                if (t == typeof(RectTransform) || t == typeof(Transform)) continue;
                Component c = (Component)Activator.CreateInstance(t);
                Attach(c);
                Messages.Send(c, "Awake");
            }
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        /// <summary>
        /// Only the flag changes here, unlike Unity, where activating or deactivating an object
        /// also sends OnEnable or OnDisable to its scripts.
        /// </summary>
        public void SetActive(bool value) { selfActive = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Messages.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in ComponentSnapshot())
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        /// <summary>
        /// A message that no component handles is dropped silently here, unlike Unity, whose
        /// default RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in ComponentSnapshot())
                Messages.Send(c, methodName, value);
        }

        /// <summary>
        /// Only a whole-name match counts here, unlike Unity, where a name containing '/' is read
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Snapshot())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            lock (components) components.Add(c);
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.ComponentSnapshot())
                if (c is T) found.Add((T)(object)c);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), found);
        }

        internal Component[] ComponentSnapshot() { lock (components) return components.ToArray(); }
        internal static GameObject[] Snapshot() { lock (registryLock) return registry.ToArray(); }
        internal static void ClearRegistry() { lock (registryLock) registry = new List<GameObject>(); }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public void SetParent(Transform p) { parent = p; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
    }

    public sealed class RectTransform : Transform
    {
        public Rect rect { get; set; }

        /// <summary>
        /// Each corner is the position plus the rect, with no rotation, scale or parent applied,
        /// unlike Unity, which maps the corners into world space; the order, bottom-left first and
        /// then clockwise, is Unity's.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCorners)
        {
            if (fourCorners == null || fourCorners.Length < 4) return;
            Vector3 p = position;
            Rect r = rect;
            fourCorners[0] = new Vector3(p.x + r.xMin, p.y + r.yMin, p.z);
            fourCorners[1] = new Vector3(p.x + r.xMin, p.y + r.yMax, p.z);
            fourCorners[2] = new Vector3(p.x + r.xMax, p.y + r.yMax, p.z);
            fourCorners[3] = new Vector3(p.x + r.xMax, p.y + r.yMin, p.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    public class Texture2D : Object
    {
        // The blank placeholder image the stand-in "renderer" gives: a baseline JPEG of one white pixel.
        private const string BlankJpegBase64 =
            "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAMCAgMCAgMDAwMEAwMEBQgFBQQEBQoHBwYIDAoMDAsKCwsNDhIQDQ4RDgsL" +
            "EBYQERMUFRUVDA8XGBYUGBIUFRT/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAACf/EABQQAQAAAAAAAAAA" +
            "AAAAAAAAAAD/2gAIAQEAAD8AVN//2Q==";
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; private set; }
        public int height { get; private set; }
        /// <summary>
        /// ReadPixels and Apply do nothing, and EncodeToJPG gives the same fixed image whatever the
        /// texture size, unlike Unity, which copies and encodes real pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToJPG() { return Convert.FromBase64String(BlankJpegBase64); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft's PopulateObject fills public properties as well as fields, unlike Unity's
        /// JsonUtility, which fills only serializable fields.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite); }
    }

    // Finds and invokes Unity "messages" (Awake, Update, OnApplicationPause, ...) by name via reflection.
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        private static MethodInfo Find(Type type, string name, int argc)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
            lock (cache)
            {
                MethodInfo found;
                if (cache.TryGetValue(key, out found)) return found;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
                cache[key] = found;
                return found;
            }
        }

        internal static void Send(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (args[i] == null ? (pt.IsValueType && Nullable.GetUnderlyingType(pt) == null) : !pt.IsInstanceOfType(args[i])) return;
            }
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
