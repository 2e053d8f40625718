// Stand-in for what Unity's scene and prefab files hold, and for Instantiate's copy: an object is
// realized from its root component, each serialized object field becoming a child that carries that
// component; clones copy serialized fields with references inside the copied hierarchy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Realizer
    {
        /// <summary>Prefab names whose root component has another name (the player's scene table).</summary>
        public static readonly Dictionary<string, Type> PrefabRoots = new Dictionary<string, Type>();
        /// <summary>Array and list lengths by "Class.field" (the player's scene table); others are empty.</summary>
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Type> types;
        static int depth;

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        {
            [typeof(UI.Graphic)] = typeof(UI.Image),
            [typeof(UI.Selectable)] = typeof(UI.Button),
            [typeof(Collider)] = typeof(BoxCollider),
            [typeof(Renderer)] = typeof(MeshRenderer),
        };

        /// <summary>Serialized values by "Class.member" (every realized Class) or "Owner.field.member"
        /// (the component realized for that field; a member it lacks is set on its RectTransform): what the
        /// scene file would set. A Func&lt;Component, object&gt; is a reference the scene holds to another
        /// object, found from the component.</summary>
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>"Owner.field" whose object sits in a holder of the same name, as the scene nests it
        /// (the holder's values: "Owner.field.parent.member"; the holder sits in the field's Holders entry, if any).</summary>
        public static readonly HashSet<string> Nested = new HashSet<string>();
        /// <summary>"Owner.field" → "other": the field's object (each, for an array) sits inside the object of the field (or array element) "other",
        /// which sits in its own holder if it has one.</summary>
        public static readonly Dictionary<string, string> Holders = new Dictionary<string, string>();
        /// <summary>"Owner.field" → "other": the field's component sits on the object of the field "other", declared before it (a button's collider).</summary>
        public static readonly Dictionary<string, string> On = new Dictionary<string, string>();
        /// <summary>"Owner.field" whose object(s) the scene holds inactive; "Owner.fieldN" one element of an
        /// array or list, "Owner.field/child" one of its Children.</summary>
        public static readonly HashSet<string> Inactive = new HashSet<string>();
        /// <summary>"Owner.field": further components the scene puts on that field's object(s) (a prefab
        /// template's root, a listener), realized in turn.</summary>
        public static readonly Dictionary<string, Type[]> Components = new Dictionary<string, Type[]>();
        /// <summary>"Owner.field" whose object has these children (name, component or null) in this order,
        /// as the scene builds it (for code that reads a child by index or GetComponentInChildren).</summary>
        public static readonly Dictionary<string, (string name, Type type)[]> Children = new Dictionary<string, (string, Type)[]>();
        [ThreadStatic] static string ownerKey;

        internal static Type Concrete(Type t) => concrete.TryGetValue(t, out var k) ? k : t;

        static void SetValues(Component c, string owner)
        {
            var keys = new List<string>();
            for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) keys.Add(t.Name);
            if (owner != null) keys.Add(owner);
            foreach (var key in keys)
                foreach (var kv in Values.Where(v => v.Key.StartsWith(key + ".") && v.Key.IndexOf('.', key.Length + 1) < 0))
                {
                    string member = kv.Key.Substring(key.Length + 1);
                    var t = c.GetType();
                    var f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    var value = kv.Value is Func<Component, object> find ? find(c) : kv.Value;
                    if (f != null) f.SetValue(c, value);
                    else if (t.GetProperty(member) is PropertyInfo pi) pi.SetValue(c, value);
                    else typeof(RectTransform).GetProperty(member)?.SetValue(c.transform, value); // its rect: size, position
                }
        }

        static Type TypeNamed(string name)
        {
            if (PrefabRoots.TryGetValue(name, out var t)) return t;
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var ty in SafeTypes(a))
                        if (typeof(Component).IsAssignableFrom(ty) && !ty.IsAbstract && ty.Namespace == null)
                            types[ty.Name] = ty;
            }
            return types.TryGetValue(name, out t) ? t : null;
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
        }

        /// <summary>The prefab asset of that name, realized once from its root component (or empty).</summary>
        internal static GameObject Prefab(string name)
        {
            if (prefabs.TryGetValue(name, out var go)) return go;
            go = new GameObject(name.Split('/').Last()) { realized = true, asset = true };
            prefabs[name] = go;
            var type = TypeNamed(name.Split('/').Last());
            if (type != null) go.AddComponent(type);
            return go;
        }

        /// <summary>A scene object: realized from its root component and started like a scene's root.</summary>
        public static T SceneObject<T>(string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name) { realized = true };
            return go.AddComponent<T>();
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = new GameObject(name) { realized = true };
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsObjectRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        /// <summary>Gives each serialized GameObject, Transform or component field a child of its name.</summary>
        internal static void RealizeFields(Component c)
        {
            string owner = ownerKey;
            ownerKey = null;
            SetValues(c, owner);
            if (c is Transform || c.GetType().Assembly == typeof(Realizer).Assembly || depth > 8) return;
            depth++;
            try
            {
                foreach (var f in Fields(c.GetType()))
                {
                    if (!Serialized(f) || f.IsDefined(typeof(HideInInspector))) continue;
                    Type ft = f.FieldType;
                    string key = c.GetType().Name + "." + f.Name;
                    if (Values.TryGetValue(key, out var given) && given == null) continue; // the scene leaves it empty
                    Transform at = Holders.TryGetValue(key, out var holder) || On.TryGetValue(key, out holder) ? Holder(c, holder) : c.transform;
                    if (IsObjectRef(ft))
                    {
                        Transform parent = Nested.Contains(key) ? NewChild(at, f.Name) : at;
                        if (Nested.Contains(key)) SetValues(parent, key + ".parent"); // the holder's own: "Owner.field.parent.member"
                        if (f.GetValue(c) == null) f.SetValue(c, Make(parent, f.Name, ft, key));
                    }
                    else if (ft.IsArray && IsObjectRef(ft.GetElementType()))
                    {
                        int n = Length(c, f);
                        var arr = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) arr.SetValue(Make(at, f.Name + i, ft.GetElementType(), key), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectRef(ft.GetGenericArguments()[0]))
                    {
                        int n = Length(c, f);
                        var list = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < n; i++) list.Add(Make(at, f.Name + i, ft.GetGenericArguments()[0], key));
                        f.SetValue(c, list);
                    }
                }
            }
            finally { depth--; }
        }

        /// <summary>The object of the field (or element) of that name, inside its own holder if it has one.</summary>
        static Transform Holder(Component c, string name) =>
            (Holders.TryGetValue(c.GetType().Name + "." + name, out var outer) ? Holder(c, outer) : c.transform).Find(name);

        static int Length(Component c, FieldInfo f)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (Lengths.TryGetValue(t.Name + "." + f.Name, out int n)) return n;
            return 0;
        }

        static object Make(Transform parent, string name, Type t, string owner)
        {
            Transform child = On.ContainsKey(owner) ? parent : parent.Find(name); // the holder an earlier field made under this name, if any
            if (Inactive.Contains(owner) || Inactive.Contains(owner.Remove(owner.IndexOf('.') + 1) + name)) child.gameObject.SetActive(false);
            if (Children.TryGetValue(owner, out var parts))
                foreach (var (n, ty) in parts)
                {
                    var part = NewChild(child, n);
                    if (Inactive.Contains(owner + "/" + n)) part.gameObject.SetActive(false);
                    if (ty != null) part.gameObject.AddComponent(ty);
                }
            if (Components.TryGetValue(owner, out var more))
                foreach (var m in more) child.gameObject.AddComponent(m);
            if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform)) SetValues(child, owner);
            if (t == typeof(GameObject)) return child.gameObject;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return child;
            t = Concrete(t);
            if (t.IsAbstract) return null;
            ownerKey = owner;
            return child.gameObject.AddComponent(t);
        }

        /// <summary>Instantiate: copies the hierarchy, then wakes the copy if it is active.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = Copy(original, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour mb) EngineLoop.Adopt(mb);
            if (root.activeInHierarchy) EngineLoop.ActiveChanged(root, true);
            return root;
        }

        static GameObject Copy(GameObject o, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(o.name) { realized = o.realized, activeSelfValue = o.activeSelfValue, layer = o.layer };
            map[o] = go;
            map[o.transform] = go.transform;
            pairs.Add((o.transform, go.transform));
            foreach (var c in o.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var ch in o.transform.children)
            {
                var cg = Copy(ch.gameObject, map, pairs);
                cg.transform.parentValue = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Realizer).Assembly;
            if (to is Behaviour b) b.enabled = ((Behaviour)from).enabled;
            foreach (var f in Fields(from.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || f.Name == nameof(Transform.parentValue)) continue;
                if (engine ? typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)
                           : !Serialized(f)) continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Remap(x, map));
                    return list;
                default: return v;
            }
        }
    }
}
