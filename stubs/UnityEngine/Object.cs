// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour), headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed, yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return exists != null; }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : ReferenceEquals(o, null) && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool isPrefab;
        /// <summary>Stand-in only: a blank object of the missing scene art; unknown children and UI components appear on first lookup.</summary>
        public bool placeholder;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, false) { }
        internal GameObject(string name, Transform parent) : this(name, parent, parent != null && parent.gameObject.isPrefab) { }
        internal GameObject(string name, Transform parent, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            // Every new object gets a RectTransform in this stub, while Unity gives a plain
            // GameObject a Transform and uses RectTransform only for UI objects.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            if (parent != null) t.SetParentInternal(parent);
            if (!prefab) Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isPrefab || !activeSelfFlag) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public string path { get { Transform p = transform.parent; return p == null ? name : p.gameObject.path + "/" + name; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!was && activeInHierarchy) Engine.Activated(this);
        }

        static readonly HashSet<string> blankTypes = new HashSet<string> {
            "Text", "Image", "InputField", "Toggle", "Button", "Scrollbar", "Animator", "SpriteRenderer", "AudioSource", "RectTransform" };

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Serialized(c);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        /// <summary>As Unity's serializer does, a serialized string, array or list field is never null.</summary>
        static void Serialized(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray && Serializable(f.FieldType.GetElementType())) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && Serializable(f.FieldType.GetGenericArguments()[0]))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        static bool Serializable(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            if (placeholder && blankTypes.Contains(type.Name) && type.Assembly == typeof(Object).Assembly) return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            T mine = GetComponent<T>();
            if (mine != null) return mine;
            // Children are searched whether or not they are active in this stub, while Unity's
            // GetComponentInChildren without includeInactive returns only components on active
            // objects.
            foreach (Transform child in transform) { T c = child.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (parts.Length == 1 ? go.name == name : go.name == parts[0] && go.transform.parent == null)
                {
                    if (parts.Length == 1) return go;
                    Transform t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 localPos;
        [SerializeField] Vector3 scale = Vector3.one;
        [SerializeField] Quaternion rot = Quaternion.identity;

        public Transform parent { get { return parentT; } set { SetParentInternal(value); } }
        public void SetParent(Transform p) { SetParentInternal(p); }
        /// <summary>
        /// The worldPositionStays argument is ignored, so the world position is always kept, while
        /// in Unity passing false keeps the local position instead.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) { SetParentInternal(p); }
        internal void SetParentInternal(Transform p)
        {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            position = world;
        }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Rotation here is one stored value that parents do not affect, while Unity's rotation
        /// combines the parents' rotations.
        /// </summary>
        public Quaternion rotation { get { return rot; } set { rot = value; } }
        public Vector3 lossyScale
        {
            get { Vector3 p = parentT == null ? Vector3.one : parentT.lossyScale; return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z); }
        }
        /// <summary>
        /// World position here uses only the parent's position and scale, not its rotation as Unity
        /// does, so a rotated parent gives different results.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (parentT == null) return localPos;
                Vector3 p = parentT.position, s = parentT.lossyScale;
                return new Vector3(p.x + localPos.x * s.x, p.y + localPos.y * s.y, p.z + localPos.z * s.z);
            }
            set
            {
                if (parentT == null) { localPos = value; return; }
                Vector3 p = parentT.position, s = parentT.lossyScale;
                localPos = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (next == null && t.gameObject.placeholder)
                    next = new GameObject(part, t) { placeholder = true }.transform;
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 size = new Vector2(100, 100);
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Enabled is a plain field here, so changing it runs no OnEnable or OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal bool done;
        internal float resumeAt;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>
    /// An operation always reports itself done, while Unity's isDone stays false until the
    /// operation finishes.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }
}
