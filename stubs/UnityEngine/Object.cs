// Stands in for the Unity engine's object model: Object, GameObject, Component, Transform, Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object; compares equal to null once destroyed.</summary>
    public class Object
    {
        internal string _name = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null ? c.go._name : _name; }
            set { Component c = this as Component; if (c != null) c.go._name = value; else _name = value; }
        }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Deep-clones a GameObject tree (or a component's object, returning the matching component),
        /// remapping references into the cloned tree; the clone is a scene root and wakes up if active.</summary>
        public static Object Instantiate(Object original)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Component comp = original as Component;
            GameObject src = comp != null ? comp.go : original as GameObject;
            if (src == null)
            {
                Object o = original is ScriptableObject ? (Object)Activator.CreateInstance(original.GetType(), true) : (Object)original.MemberwiseClone();
                if (o is ScriptableObject) CopyFields(original, o, map, 0);
                o._name = original._name + "(Clone)";
                return o;
            }
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            copy._name = src._name + "(Clone)";
            EngineHost.Sync(copy);
            return comp != null ? map[comp] : copy;
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s._name, parent, false) { active = s.active, tag = s.tag, layer = s.layer };
            Transform st = s.transform, gt = g.transform;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            map[s] = g; map[st] = gt;
            for (int i = 1; i < s.comps.Count; i++)
            {
                Component c = s.comps[i], n = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)n).on = b.on;
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform ch in st.children) CloneTree(ch.go, gt, map);
            return g;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Copies the fields that the engine would serialize: values, strings, engine objects (remapped),
        /// arrays and lists of them and [Serializable] classes; delegates and other references keep the new object's own.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                // Private fields are copied too, unless marked [NonSerialized]. Unity's
                // Instantiate copies only serialized fields (public or [SerializeField]), so
                // private state that Unity would leave at its default is carried over to the clone
                // here.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v;
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && CopyValue(f.GetValue(from), map, depth, out v)) f.SetValue(to, v);
                }
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            Object o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) r = m; return true; }
            Type t = v.GetType();
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), map, depth, out e)) n.SetValue(e, i); }
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) { object e; CopyValue(x, map, depth, out e); n.Add(e); }
                r = n;
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || v is Delegate || v is IEnumerable || t.Assembly == typeof(object).Assembly || depth > 7) return false;
            r = memberwiseClone.Invoke(v, null);
            CopyFields(v, r, map, depth + 1);
            return true;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        /// <summary>Destroys the object at the end of the frame in which the delay has run out.</summary>
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) EngineHost.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>There is only one scene, so everything already survives.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>The first such component (or object) on an active object in the scene.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject r in EngineHost.roots.ToArray())
            {
                Component c = r.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly bool asset;
        internal bool active = true;
        /// <summary>
        /// Any string is accepted, whereas Unity throws when a tag is set that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, false) { }
        public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }

        /// <summary>An object under parent, or a root: in the scene, or a prefab template (asset) that never wakes up.</summary>
        internal GameObject(string name, Transform parent, bool asset)
        {
            _name = name;
            this.asset = asset;
            var t = new Transform();
            Attach(t);
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            else if (!asset) EngineHost.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null) EngineHost.behaviours.Add(m);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        /// <summary>Active itself and all its parents, ignoring whether it is in the scene.</summary>
        internal bool ActiveChain
        {
            get { for (Transform t = transform; t != null; t = t.parentT) if (!t.go.active) return false; return true; }
        }

        public bool activeInHierarchy { get { return !destroyed && ActiveChain && !transform.root.go.asset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.Sync(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds the component; it wakes up (Awake, OnEnable) at once if the object is active in the scene.</summary>
        public Component AddComponent(Type type)
        {
            // Components that the type requires come first, as the engine adds them.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            // As the engine's serializer does, public array and list fields start empty, not null.
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) == null && !f.IsInitOnly && !f.IsNotSerialized && (f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            Attach(c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { return comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type) { var l = new List<Component>(); Collect(transform, type, false, l, true); return l.Count > 0 ? l[0] : null; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

        /// <summary>Components on this object and below in depth-first order; inactive objects only if asked.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            Collect(transform, type, includeInactive, l, false);
            return l.ToArray();
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> l, bool first)
        {
            if (!includeInactive && !t.go.ActiveChain) return;
            foreach (Component c in t.go.comps)
                if (type.IsInstanceOfType(c)) { l.Add(c); if (first) return; }
            foreach (Transform ch in t.children.ToArray()) { Collect(ch, type, includeInactive, l, first); if (first && l.Count > 0) return; }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T c = t.go.GetComponent<T>();
                if (c != null && t.go.ActiveChain) return c;
            }
            return default(T);
        }

        /// <summary>An active object in the scene by name, or by path ("a/b", "/root/b").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject r in EngineHost.roots.ToArray())
            {
                GameObject g = FindIn(r.transform, parts);
                if (g != null) return g;
            }
            return null;
        }

        static GameObject FindIn(Transform t, string[] parts)
        {
            if (!t.go.active) return null;
            if (t.go._name == parts[parts.Length - 1])
            {
                Transform a = t;
                int i = parts.Length - 1;
                while (i > 0 && a.parentT != null && a.parentT.go._name == parts[i - 1]) { a = a.parentT; i--; }
                if (i == 0 || (i == 1 && parts[0] == "" && a.parentT == null)) return t.go;
            }
            foreach (Transform ch in t.children.ToArray())
            {
                GameObject g = FindIn(ch, parts);
                if (g != null) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        /// <summary>Brings the life cycle in line with the object's state; only behaviours have one.</summary>
        internal virtual void Sync() { }
    }

    /// <summary>Position, rotation and scale relative to the parent, and the tree of objects.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }
        /// <summary>
        /// Scales are multiplied axis by axis, ignoring rotations. Unity derives lossyScale from
        /// the world matrix, so the two give different results under rotated, non-uniformly scaled
        /// parents.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentT) p = t.lp + t.lr * Vector3.Scale(t.ls, p);
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves this object under p (null: to the scene root); the world placement stays if asked.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this); else EngineHost.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.asset) EngineHost.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            // OnTransformParentChanged and OnTransformChildrenChanged are not sent, unlike Unity;
            // only the wake-up and enable life cycle is brought in line with the new parent's
            // state.
            EngineHost.Sync(go);
        }

        /// <summary>A descendant by relative path ("a/b"; "." and ".." allowed), inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string s in path.Split('/'))
            {
                if (s.Length == 0 || s == ".") continue;
                t = s == ".." ? t.parentT : t.children.Find(c => c.go._name == s);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }
    }
}
