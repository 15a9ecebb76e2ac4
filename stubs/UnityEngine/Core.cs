// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour, ScriptableObject), its attributes, Debug, Time, Application, Screen and
// SceneManager: only the members the game's scripts and the start use, doing the plain engine work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, position, parent);

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Destroy(go);
            else if (obj is Component c) c.destroyed = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        // "Parent/Child" paths name an object and its parents, nearest last; only active objects count.
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var go in Engine.Live())
            {
                if (!go.activeInHierarchy || go.name != names[^1]) continue;
                var t = go.transform;
                bool match = true;
                for (int i = names.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.gameObject.name == names[i];
                }
                if (match) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        internal bool awoken, started;
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine { }
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation => Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set { SetParent(value); }
        }

        // Keeps the world position, as the engine does when a parent is assigned.
        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform is null) { localPosition = value; return; }
                var s = parentTransform.lossyScale;
                var d = value - parentTransform.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal void RemoveChild(Transform t) => children.Remove(t);
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Debug
    {
        public static bool logging = Environment.GetEnvironmentVariable("GAME_DEBUG_LOG") == "1";
        public static void Log(object message) { if (logging) Console.WriteLine("[log] " + message); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 540;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isQuitting { get; private set; }

        // The folder comes from the GAME_DATA_PATH environment variable, else a folder in the user's
        // data folder, so each run and each test can keep its saves apart.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TileGame");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() { isQuitting = true; }
        internal static void Reset() { isQuitting = false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is swapped at the end of the frame; the start registers how each scene is built.
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}
