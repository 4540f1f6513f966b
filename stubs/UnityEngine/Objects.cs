// Stand-in for the Unity engine (not Unity itself): objects, hierarchy, components and behaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;
        public virtual string name { get; set; }

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Removes the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Engine.DestroyLater(obj);

        /// <summary>
        /// Object's own Copy throws, so Instantiate fails for a type without an override; Unity can
        /// instantiate any Object, and for a component it clones the whole object and returns the
        /// cloned component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        internal virtual Object Copy() => throw new NotSupportedException("Instantiate of " + GetType().Name);
        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset;
        private bool _active = true;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            IsAsset = isAsset;
            // Every object gets a RectTransform, even outside a canvas; in Unity a new GameObject
            // has a plain Transform.
            var t = new RectTransform { gameObject = this };
            transform = t;
            Components.Add(t);
            if (!isAsset) Engine.Roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => _active;

        public bool activeInHierarchy =>
            _active && !Destroyed && (transform.parent is null ? !IsAsset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _active = value;
            // Only Awake is sent on activation; Unity also sends OnEnable each time an object
            // becomes active.
            if (!was && activeInHierarchy) Engine.Awaken(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            foreach (var f in type.GetFields().Where(f => f.FieldType.IsSubclassOf(typeof(Events.UnityEventBase))))
                f.SetValue(c, f.GetValue(c) ?? Activator.CreateInstance(f.FieldType));
            Components.Add(c);
            if (activeInHierarchy) Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Itself and all descendants, depth first, leaving out inactive objects.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy) return;
            list.AddRange(go.Components.OfType<T>());
            foreach (var child in go.transform.Children) Collect(child.gameObject, list);
        }

        /// <summary>An active object by name anywhere in the scene; a name with '/' is a path from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                int i = name.IndexOf('/');
                foreach (var root in Engine.Roots.Where(r => r.name == name.Substring(0, i)))
                {
                    var t = root.transform.Find(name.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Roots.ToList().SelectMany(r => Engine.Walk(r)).FirstOrDefault(g => g.name == name);
        }

        internal override Object Copy()
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(this, map);
            copy.name = name + "(Clone)";
            copy.IsAsset = false;
            foreach (var c in map.Values.OfType<Component>().ToList()) Engine.Remap(c, map);
            Engine.Roots.Add(copy);
            if (copy.activeInHierarchy) Engine.Awaken(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true) { _active = source._active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.Components.Skip(1))
            {
                // MemberwiseClone copies every field, private and non-serialized ones included;
                // Unity's Instantiate carries over only serialized fields and leaves the rest as a
                // new instance would have them.
                var copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour b) b.Awoken = b.Started = false;
                go.Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.IsAsset = false;
                childCopy.transform.ParentTo(go.transform);
            }
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Awake, Start, Update, FixedUpdate and OnApplicationQuit are found by name (see Engine).</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public void Rotate(Vector3 euler) => Rotate(euler.x, euler.y, euler.z);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            ParentTo(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (!was && gameObject.activeInHierarchy) Engine.Awaken(gameObject);
        }

        internal void ParentTo(Transform p)
        {
            if (_parent is null) Engine.Roots.Remove(gameObject);
            else _parent.Children.Remove(this);
            _parent = p;
            if (p is null) { if (!gameObject.IsAsset) Engine.Roots.Add(gameObject); }
            else p.Children.Add(this);
        }

        /// <summary>
        /// On a root object this does nothing; Unity's SetSiblingIndex also reorders root objects
        /// in the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            var list = _parent is null ? null : _parent.Children;
            if (list is null) return;
            list.Remove(this);
            list.Insert(Math.Min(Math.Max(index, 0), list.Count), this);
        }

        /// <summary>A direct child by name, '/' going deeper, inactive ones too; null when missing.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    /// <summary>
    /// It adds nothing to Transform: it has no anchors, pivot or size, which Unity's RectTransform
    /// has.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
