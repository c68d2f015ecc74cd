// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour, Transform and coroutine yield types
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public Collider collider { get { return go.GetComponent<Collider>(); } }
        public Camera camera { get { return go.GetComponent<Camera>(); } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && go != null && !go.building && !destroyed && mb.awoken && go.activeInHierarchy)
                    Engine.EnableChanged(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Engine.CancelInvokes(this); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName); }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null) return localScale;
                Vector3 p = _parent.lossyScale, s = localScale;
                return new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
            }
        }

        /// <summary>
        /// World position here adds only the parent's position plus its lossyScale times
        /// localPosition, with no rotation, unlike Unity's Transform, which also applies every
        /// parent's rotation.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (_parent == null) return localPosition;
                Vector3 pp = _parent.position, ps = _parent.lossyScale, l = localPosition;
                return new Vector3(pp.x + ps.x * l.x, pp.y + ps.y * l.y, pp.z + ps.z * l.z);
            }
        }

        public Transform parent
        {
            get { return _parent; }
            // Setting parent keeps localPosition and localScale, so the world position moves with
            // the new parent, unlike Unity, where assigning parent keeps the world position and
            // rewrites the local values.
            set
            {
                if (ReferenceEquals(_parent, value)) return;
                bool before = go.activeInHierarchy;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                bool after = go.activeInHierarchy;
                if (go.building || go.destroyed || go.prefabPath != null) return;
                if (!before && after) Engine.ActivateTree(go);
                else if (before && !after) Engine.DeactivateTree(go);
            }
        }

        internal void Detach()
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = null;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double due;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
