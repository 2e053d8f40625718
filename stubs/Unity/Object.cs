// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// the serialization attributes. Written from the calls in src/: components are kept in a list on
// their GameObject, lifecycle messages are found by name and run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only two members exist here, where Unity's HideFlags has several more.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static void Destroy(Object o) => EngineLoop.Destroy(o);
        /// <summary>
        /// Does nothing here, whereas Unity marks the object to survive the next scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is Component c)
            {
                Realizer.Clone(c.gameObject, parent, worldPositionStays, out var map);
                return (T)map[c];
            }
            if (original is GameObject g)
            {
                return (T)(Object)Realizer.Clone(g, parent, worldPositionStays, out _);
            }
            return (T)original.CloneAsset();
        }

        /// <summary>Assets (materials, textures) are copied field by field.</summary>
        internal virtual Object CloneAsset()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        /// <summary>Realized from a prefab or the scene table: missing components (colliders aside, which
        /// the code adds itself) and children appear on demand.</summary>
        internal bool realized;
        /// <summary>A prefab asset: not in the scene, gets no lifecycle.</summary>
        internal bool asset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object starts with a RectTransform here, where Unity gives a plain GameObject
            // a Transform, so casting transform to RectTransform succeeds on any object in this
            // stub.
            var t = new RectTransform();
            t.go = this;
            components.Add(t);
            EngineLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (realized) Realizer.RealizeFields(c);
            if (c is MonoBehaviour mb) EngineLoop.Added(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        internal Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unity returns null when no component matches. Here a realized object that is not
            // destroyed adds the wanted type on the spot instead, with an abstract type first
            // mapped by Realizer.Concrete (Graphic becomes Image). Colliders are never added this
            // way.
            type = Realizer.Concrete(type);
            if (realized && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)
                && !typeof(Collider).IsAssignableFrom(type) && !destroyed)
                return AddComponent(type);
            return null;
        }

        internal IEnumerable<Component> All(Type type) => components.Where(type.IsInstanceOfType);

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var root in EngineLoop.roots.ToList())
            {
                if (root.transform.parent != null || root.destroyed || !root.activeInHierarchy || root.name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(ch => ch.name == parts[i] && ch.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            if (parts.Length == 1)
                foreach (var go in EngineLoop.roots.ToList())
                    if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        /// <summary>A realized object with no such component below answers as GetComponent does (e.g. a button's label).</summary>
        public T GetComponentInChildren<T>()
        {
            T c = GetComponentInChildren<T>(false);
            return c != null || !go.realized ? c : go.GetComponent<T>();
        }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            // When nothing matches below, a realized object may create the component on itself
            // through GetComponent, where Unity returns null.
            var all = GetComponentsInChildren<T>(includeInactive);
            // A realized object with none answers as for GetComponent (the prefab's part, e.g. a button's label).
            return all.Length > 0 ? all[0] : go.realized ? GetComponent<T>() : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        /// <summary>The object's own components are found whatever its active state (DetailVideoFrame_Tips
        /// reads a hidden button's label); inactive children are skipped unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && t != transform && !t.gameObject.activeInHierarchy) return;
                list.AddRange(t.gameObject.All(typeof(T)).Cast<T>());
                foreach (var ch in t.children.ToList()) Walk(ch);
            }
            Walk(transform);
            return list.ToArray();
        }

        /// <summary>
        /// There is no active check, so a component on an inactive object or ancestor is returned
        /// too, where Unity's default call skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.All(typeof(T)).FirstOrDefault();
                if (c != null) return (T)(object)c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && go.activeInHierarchy && mb.awoken)
                    EngineLoop.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<EngineLoop.Routine> routines = new List<EngineLoop.Routine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.target == this);

        public static void print(object message) => Debug.Log(message);
    }
}
