// Stand-in for Unity's object model: Object (with Unity's "fake null" for destroyed objects),
// GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, Transform and RectTransform.
// The engine's part (messages, cloning, destruction, scenes) lives in EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;
        internal readonly int id = ++_lastId;
        internal bool destroyed;
        internal bool markedForDestroy;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object =>
            EngineHost.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            EngineHost.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            EngineHost.Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent)
            where T : Object => EngineHost.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => EngineHost.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool persistent;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            EngineHost.Attach(this, transform);
            EngineHost.Register(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            EngineHost.ActivityChanged(this, was);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type);

        public static GameObject Find(string name) => EngineHost.SceneObjects().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.SceneObjects().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.SceneObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : _parent.rotation.inverse * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == _parent) return;
            var wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (_parent != null && _parent.gameObject.isAsset) EngineHost.MakeAsset(gameObject);
            EngineHost.ActivityChanged(gameObject, wasActive);
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = rotation.inverse * (p - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }

        // Self space: a rocket turned 90 degrees about y moves along +x on Vector3.forward.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);

        internal void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }

        internal void TakeOver(Transform old)
        {
            CopyFrom(old);
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            foreach (var child in old.children)
            {
                child._parent = this;
                children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMax = new Vector2(1, 1);
    }
}
