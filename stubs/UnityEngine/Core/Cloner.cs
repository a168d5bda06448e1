// Stand-in for the Unity engine: Instantiate (deep copy of a hierarchy and its serialized fields, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> kindCache = new Dictionary<Type, bool>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = original.ShallowClone();
                o.NewIdentity();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.building++;
            try
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
            }
            finally { Engine.building--; }
            if (!Engine.Building && copy.IsLive) Engine.Activate(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        // Copies the hierarchy (objects first, then fields), without any lifecycle call.
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var g = Structure(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Engine.version++;
            return g;
        }

        static GameObject Structure(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, src.transform is RectTransform);
            map[src] = g;
            map[src.transform] = g.transform;
            g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
            if (parent != null) g.transform.SetParent(parent, false);
            if (!src.activeSelf) g.SetActive(false);
            var st = src.transform; var dt = g.transform;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            if (st is RectTransform sr) ((RectTransform)dt).CopyRect(sr);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var d = g.Create(c.GetType());
                g.components.Add(d);
                map[c] = d;
                if (c is Behaviour b) ((Behaviour)d).enabledFlag = b.enabledFlag;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in st.children) Structure(ch.owner, dt, map, pairs);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(Copy(e, map, depth + 1));
                return list;
            }
            if (t.IsValueType)
            {
                foreach (var f in Fields(t)) if (!f.FieldType.IsPrimitive) f.SetValue(v, Copy(f.GetValue(v), map, depth + 1));
                return v;
            }
            // Nested class instances deeper than this come back null, which is a shallower cut
            // than Unity's serialization depth limit of 10 levels.
            if (depth > 7) return null;
            object n;
            try { n = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, n, map);
            return n;
        }

        // As Unity's serializer does, a serialized field left null gets an empty array, list or string, or a new
        // instance of its [Serializable] class.
        internal static object InitSerialized(object o, int depth)
        {
            if (o.GetType().Assembly == engine) return o;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (!t.IsValueType && depth < 7 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    f.SetValue(o, InitSerialized(Activator.CreateInstance(t, true), depth + 1));
            }
            return o;
        }

        // Unity's serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable kind.
        // On the stand-in's own components every field of a serializable kind counts (they hold their state in plain fields).
        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!(f.IsPublic || t.Assembly == engine || f.IsDefined(typeof(SerializeField), false))) continue;
                        if (Kind(f.FieldType)) l.Add(f);
                    }
                fs = l.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        static bool Kind(Type t)
        {
            lock (kindCache)
            {
                if (kindCache.TryGetValue(t, out var k)) return k;
                kindCache[t] = false;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) k = true;
                else if (t.IsArray) k = t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Kind(t.GetElementType());
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) k = Kind(t.GetGenericArguments()[0]);
                else if (t.IsValueType && t.Assembly == engine) k = true;
                else k = t.IsSerializable && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t)
                         && (t.Namespace == null || !t.Namespace.StartsWith("System"));
                kindCache[t] = k;
                return k;
            }
        }
    }
}
