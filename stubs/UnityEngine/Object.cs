// Stand-in for Unity's engine: Object and GameObject
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
        /// <summary>
        /// The rotation is not passed on to Engine.Instantiate in this stub, whereas Unity applies
        /// it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T t) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, building, dontDestroy;
        internal string prefabPath;          // set on prefab assets (not in the scene, never woken)
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            Engine.Register(this);
        }

        internal GameObject(string name, string prefabPath)
        {
            this.name = name;
            this.prefabPath = prefabPath;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField || prefabPath != null) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool before = activeInHierarchy;
            activeSelfField = value;
            if (building || destroyed || prefabPath != null) return;
            bool after = activeInHierarchy;
            if (!before && after) Engine.ActivateTree(this);
            else if (before && !after) Engine.DeactivateTree(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy) return null;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in _transform.children.ToArray())
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list) where T : Component
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in _transform.children.ToArray())
                child.gameObject.CollectInChildren(list);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !building && !destroyed && activeInHierarchy) Engine.WakeComponent(mb);
            return c;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

        /// <summary>
        /// An undefined tag just finds nothing and gives null in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
