// Stand-in for Unity, written for this game: objects, components and Instantiate. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Player.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy, so a child keeps its whole tree. Unity applies this
            // only to root objects and gives a warning for a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components are searched, so asking for GameObject or a ScriptableObject type gives
        /// an empty array, unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Player.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c != null).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelf_ = true;
        internal bool keep;
        internal bool asset;
        internal Transform transform_;
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform_ = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform_.gameObject_ = this;
            components.Add(transform_);
            Player.Register(this);
            foreach (Type t in types.Where(t => t != typeof(RectTransform) && t != typeof(Transform))) AddComponent(t);
        }

        public Transform transform => transform_;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && !destroyed && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy);
        internal bool isAsset => transform_.root.gameObject.asset;
        internal bool inScene => !destroyed && !isAsset;

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (!inScene || was == activeInHierarchy) return;
            foreach (GameObject g in Hierarchy())
            {
                if (value && g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Player.Awaken(c);
                if (!value) foreach (Component c in g.components) Player.StopCoroutines(c);
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform_.children.ToArray())
                foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && inScene) Player.Awaken(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.gameObject_ = this;
            c.name = name;
            components.Add(c);
            Player.Register(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>() => transform_.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform_.GetComponentInChildren<T>(includeInactive);
        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Tags are plain strings here, so a tag that is not defined gives null, while Unity
        /// throws. CompareTag likewise just compares strings.
        /// </summary>
        public static GameObject FindWithTag(string t) => Player.SceneObjects().FirstOrDefault(g => g.tag == t && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string t) => Player.SceneObjects().Where(g => g.tag == t && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject gameObject_;
        internal int order;
        public GameObject gameObject => gameObject_;
        public Transform transform => gameObject_.transform;
        public string tag { get => gameObject_.tag; set => gameObject_.tag = value; }
        /// <summary>Like Unity, a destroyed component can no longer be asked for its object's components.</summary>
        public T GetComponent<T>() => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.") : gameObject_.GetComponent<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public bool CompareTag(string t) => gameObject_.tag == t;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only builds the instance. Unlike Unity, no Awake or OnEnable is called and the name
        /// stays null.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }

    /// <summary>Instantiate: clones a hierarchy, copying serialized fields only, as Unity's serializer does.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            // Anything that is neither a GameObject nor a Component throws, whereas Unity's
            // Instantiate also clones other objects such as ScriptableObjects.
            GameObject root = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(root, null, map);
            copy.transform.localPosition = position ?? root.transform.position;
            copy.transform.localRotation = rotation ?? root.transform.rotation;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (copy.activeInHierarchy)
                foreach (GameObject g in copy.Hierarchy().Where(g => g.activeInHierarchy).ToArray())
                    foreach (Component c in g.components.ToArray()) Player.Awaken(c);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = source.tag;
            g.layer = source.layer;
            g.activeSelf_ = source.activeSelf_;
            map[source] = g;
            map[source.transform] = g.transform;
            if (source.transform is RectTransform rt) ((RectTransform)g.transform).sizeDelta = rt.sizeDelta;
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToArray()) CopyObjects(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !IsStandInBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
            }
        }

        static bool IsStandInBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System.Collections.Generic";
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                Array src = (Array)value ?? Array.CreateInstance(e, 0);
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), e, map), i);
                return dst;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(type);
                if (value != null) foreach (object o in (IList)value) dst.Add(CopyValue(o, type.GetGenericArguments()[0], map));
                return dst;
            }
            if (value is Object o2 && map.TryGetValue(o2, out Object inner)) return inner;
            // A value of a serializable class or struct field is passed on as it is, so a class
            // instance is shared by original and copy and a null stays null. Unity's serializer
            // makes a new copy, and a new instance for null.
            return value;
        }
    }
}
