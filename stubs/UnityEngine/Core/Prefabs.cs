// Stand-in for the Unity engine: the JSON prefab and scene loader and the scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SceneTable
    {
        static readonly List<KeyValuePair<string, JsonElement>> scenes = new List<KeyValuePair<string, JsonElement>>();
        static string file;
        internal static int loaded = -1;

        internal static int Count => scenes.Count;
        internal static string Name(int i) => scenes[i].Key;
        internal static int Find(string name) => scenes.FindIndex(s => s.Key == name);
        internal static int IndexOf(string name)
        {
            int i = Find(name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the scene table" + (file == null ? " (no table loaded)" : " " + file));
            return i;
        }

        internal static void Load(string path)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(path), Prefabs.Options))
            {
                scenes.Clear();
                file = path;
                foreach (var s in doc.RootElement.GetProperty("scenes").EnumerateArray())
                    scenes.Add(new KeyValuePair<string, JsonElement>(s.GetProperty("name").GetString(),
                        s.TryGetProperty("roots", out var r) ? r.Clone()
                        : s.TryGetProperty("file", out var f) ? ReadRoots(Path.Combine(Path.GetDirectoryName(path), f.GetString()))
                        : default(JsonElement)));
            }
        }

        // A scene's roots may stand in a file of their own (a JSON array of nodes).
        static JsonElement ReadRoots(string rootsPath)
        {
            using (var d = JsonDocument.Parse(File.ReadAllText(rootsPath), Prefabs.Options)) return d.RootElement.Clone();
        }

        internal static List<GameObject> Build(int index) => Prefabs.BuildScene(scenes[index].Value, file + " (scene " + scenes[index].Key + ")");
    }

    internal static class TypeTable
    {
        static readonly Dictionary<string, List<Type>> byName = new Dictionary<string, List<Type>>();
        static int seen = -1;

        static void Refresh()
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (asms.Length == seen) return;
            foreach (var a in asms)
                foreach (var r in a.GetReferencedAssemblies())
                    if (!r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && r.Name != "netstandard" && r.Name != "mscorlib")
                        try { Assembly.Load(r); } catch (Exception) { }
            asms = AppDomain.CurrentDomain.GetAssemblies();
            byName.Clear();
            foreach (var a in asms)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (Exception) { continue; }
                foreach (var t in types)
                {
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
                    foreach (var key in new[] { t.Name, t.FullName })
                    {
                        if (!byName.TryGetValue(key, out var l)) byName[key] = l = new List<Type>();
                        if (!l.Contains(t)) l.Add(t);
                    }
                }
            }
            seen = asms.Length;
        }

        internal static Type Find(string name, string where)
        {
            lock (byName)
            {
                if (!byName.ContainsKey(name)) Refresh();
                if (!byName.TryGetValue(name, out var l)) throw new InvalidOperationException(where + ": unknown component type '" + name + "'");
                if (l.Count > 1) throw new InvalidOperationException(where + ": component type '" + name + "' is ambiguous: " + string.Join(", ", l.ConvertAll(t => t.FullName)));
                return l[0];
            }
        }
    }

    internal static class Prefabs
    {
        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        static readonly HashSet<string> nodeKeys = new HashSet<string> { "name", "active", "tag", "layer", "rect", "position", "rotation", "scale", "components", "children", "prefab" };
        static readonly HashSet<string> loadingFiles = new HashSet<string>();

        sealed class Ctx
        {
            public string file;
            public GameObject root;
            public List<GameObject> roots;
            public readonly List<KeyValuePair<object, JsonElement>> fields = new List<KeyValuePair<object, JsonElement>>();
            public Exception Error(string msg) => new InvalidOperationException(file + ": " + msg);
        }

        internal static bool LooksLikePrefab(string file)
        {
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), Options))
                {
                    var r = doc.RootElement;
                    return r.ValueKind == JsonValueKind.Object && (r.TryGetProperty("components", out _) || r.TryGetProperty("children", out _) || r.TryGetProperty("prefab", out _));
                }
            }
            catch (JsonException) { return false; }
        }

        internal static GameObject LoadAsset(string file, string path)
        {
            if (!loadingFiles.Add(file)) throw new InvalidOperationException(file + ": the prefab contains itself");
            bool wasAsset = Engine.assetMode;
            Engine.assetMode = true;
            Engine.building++;
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file), Options))
                {
                    var ctx = new Ctx { file = file };
                    ctx.root = Node(doc.RootElement, null, ctx, Path.GetFileNameWithoutExtension(file));
                    ApplyFields(ctx);
                    return ctx.root;
                }
            }
            finally
            {
                Engine.building--;
                Engine.autoAdded.Clear();
                Engine.assetMode = wasAsset;
                loadingFiles.Remove(file);
            }
        }

        internal static List<GameObject> BuildScene(JsonElement roots, string where)
        {
            var ctx = new Ctx { file = where, roots = new List<GameObject>() };
            if (roots.ValueKind != JsonValueKind.Array) return ctx.roots;
            Engine.building++;
            try
            {
                foreach (var n in roots.EnumerateArray()) ctx.roots.Add(Node(n, null, ctx, "GameObject"));
                ApplyFields(ctx);
            }
            finally { Engine.building--; Engine.autoAdded.Clear(); }
            return ctx.roots;
        }

        static GameObject Node(JsonElement n, Transform parent, Ctx ctx, string defaultName)
        {
            if (n.ValueKind != JsonValueKind.Object) throw ctx.Error("a node must be a JSON object");
            foreach (var p in n.EnumerateObject()) if (!nodeKeys.Contains(p.Name)) throw ctx.Error("unknown node key '" + p.Name + "'");
            GameObject g;
            bool instance = n.TryGetProperty("prefab", out var prefab);
            if (instance)
            {
                var asset = Resources.LoadPrefab(prefab.GetString());
                if (asset == null) throw ctx.Error("prefab '" + prefab.GetString() + "' not found");
                g = Cloner.CloneTree(asset, null);
            }
            else g = new GameObject(n.TryGetProperty("name", out var nm0) ? nm0.GetString() : defaultName, n.TryGetProperty("rect", out var rect) && rect.GetBoolean());
            if (parent != null) g.transform.SetParent(parent, false);
            if (n.TryGetProperty("name", out var nm)) g.name = nm.GetString();
            if (n.TryGetProperty("active", out var active)) g.SetActive(active.GetBoolean());
            if (n.TryGetProperty("tag", out var tag)) g.tag = tag.GetString();
            if (n.TryGetProperty("layer", out var layer)) g.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (n.TryGetProperty("position", out var pos)) g.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), ctx, "position");
            if (n.TryGetProperty("rotation", out var rot)) g.transform.localRotation = (Quaternion)Convert(rot, typeof(Quaternion), ctx, "rotation");
            if (n.TryGetProperty("scale", out var scale)) g.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), ctx, "scale");
            if (n.TryGetProperty("components", out var comps))
                foreach (var ce in comps.EnumerateArray())
                {
                    if (!ce.TryGetProperty("type", out var tn)) throw ctx.Error("a component without \"type\" on '" + g.name + "'");
                    foreach (var p in ce.EnumerateObject())
                        if (p.Name != "type" && p.Name != "enabled" && p.Name != "fields") throw ctx.Error("unknown component key '" + p.Name + "' on '" + g.name + "'");
                    var type = TypeTable.Find(tn.GetString(), ctx.file);
                    Component c = typeof(Transform).IsAssignableFrom(type) ? g.AddComponent(type) : instance ? g.GetComponent(type) : null;
                    if (c == null) c = Engine.autoAdded.Find(a => a.owner == g && a.GetType() == type);
                    if (c != null) Engine.autoAdded.Remove(c);
                    else c = g.AddComponent(type);
                    if (c == null) throw ctx.Error("cannot add component '" + tn.GetString() + "' to '" + g.name + "'");
                    if (ce.TryGetProperty("enabled", out var en))
                    {
                        if (!(c is Behaviour b)) throw ctx.Error("component '" + tn.GetString() + "' has no \"enabled\"");
                        b.enabledFlag = en.GetBoolean();
                    }
                    if (ce.TryGetProperty("fields", out var f)) ctx.fields.Add(new KeyValuePair<object, JsonElement>(c, f));
                }
            if (n.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) Node(ch, g.transform, ctx, "GameObject");
            return g;
        }

        static void ApplyFields(Ctx ctx)
        {
            foreach (var kv in ctx.fields) SetMembers(kv.Key, kv.Value, ctx);
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void SetMembers(object target, JsonElement obj, Ctx ctx)
        {
            if (obj.ValueKind != JsonValueKind.Object) throw ctx.Error("\"fields\" of " + target.GetType().Name + " must be a JSON object");
            foreach (var p in obj.EnumerateObject())
            {
                string where = target.GetType().Name + "." + p.Name;
                FieldInfo field = null;
                PropertyInfo prop = null;
                for (var t = target.GetType(); t != null && field == null && prop == null; t = t.BaseType)
                {
                    field = t.GetField(p.Name, Members);
                    if (field != null && field.IsInitOnly) field = null;
                }
                if (field == null)
                    for (var t = target.GetType(); t != null && prop == null; t = t.BaseType)
                    {
                        prop = t.GetProperty(p.Name, Members);
                        if (prop != null && (prop.GetSetMethod(true) == null || prop.GetIndexParameters().Length > 0)) prop = null;
                    }
                if (field != null) field.SetValue(target, Convert(p.Value, field.FieldType, ctx, where));
                else if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx, where));
                else throw ctx.Error("unknown member '" + where + "'");
            }
        }

        static float F(JsonElement a, int i) => a[i].GetSingle();

        static object Convert(JsonElement v, Type t, Ctx ctx, string where)
        {
            try { return ConvertValue(v, t, ctx, where); }
            catch (InvalidOperationException) { throw; }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException || e is IndexOutOfRangeException || e is KeyNotFoundException)
            {
                throw ctx.Error("cannot read '" + where + "' as " + t.Name + ": " + e.Message);
            }
        }

        static object ConvertValue(JsonElement v, Type t, Ctx ctx, string where)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var nt = Nullable.GetUnderlyingType(t);
            if (nt != null) t = nt;
            if (t == typeof(string) && v.ValueKind == JsonValueKind.String) return v.GetString();
            if (t == typeof(bool) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive && v.ValueKind == JsonValueKind.Number)
                return t == typeof(long) ? v.GetInt64() : t == typeof(ulong) ? v.GetUInt64() : System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(decimal) && v.ValueKind == JsonValueKind.Number) return v.GetDecimal();
            if (v.ValueKind == JsonValueKind.Array && t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                int n = v.GetArrayLength();
                if (t == typeof(Vector2) && n == 2) return new Vector2(F(v, 0), F(v, 1));
                if (t == typeof(Vector3) && n == 3) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
                if (t == typeof(Quaternion) && n == 4) return new Quaternion(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
                if (t == typeof(Quaternion) && n == 3) return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
                if (t == typeof(Color) && (n == 3 || n == 4)) return new Color(F(v, 0), F(v, 1), F(v, 2), n == 4 ? F(v, 3) : 1f);
                if (t == typeof(Color32) && (n == 3 || n == 4)) return new Color32(v[0].GetByte(), v[1].GetByte(), v[2].GetByte(), n == 4 ? v[3].GetByte() : (byte)255);
                if (t == typeof(Rect) && n == 4) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            }
            if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.Object)
            {
                if (v.TryGetProperty("ref", out var r)) return Ref(r.GetString(), t, ctx, where);
                if (v.TryGetProperty("asset", out var a))
                {
                    var o = Resources.Load(a.GetString(), t);
                    if (o == null) throw ctx.Error("asset '" + a.GetString() + "' for '" + where + "' not found");
                    return o;
                }
                throw ctx.Error("'" + where + "' needs {\"ref\": path} or {\"asset\": path}");
            }
            if (v.ValueKind == JsonValueKind.Array && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                int i = 0;
                foreach (var e in v.EnumerateArray()) items.Add(Convert(e, et, ctx, where + "[" + i++ + "]"));
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var o in items) list.Add(o);
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
            {
                var o = Activator.CreateInstance(t, true);
                SetMembers(o, v, ctx);
                return o;
            }
            if (v.ValueKind != JsonValueKind.Object && v.ValueKind != JsonValueKind.Array)
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != "op_Implicit" || m.ReturnType != t) continue;
                    var pt = m.GetParameters()[0].ParameterType;
                    bool ok = v.ValueKind == JsonValueKind.String ? pt == typeof(string)
                        : v.ValueKind == JsonValueKind.Number ? pt.IsPrimitive && pt != typeof(bool) && pt != typeof(char) : pt == typeof(bool);
                    if (ok) return m.Invoke(null, new[] { ConvertValue(v, pt, ctx, where) });
                }
            throw ctx.Error("cannot read '" + where + "' as " + t.Name + " from " + v.GetRawText());
        }

        static object Ref(string path, Type t, Ctx ctx, string where)
        {
            GameObject g;
            if (ctx.root == null) g = Engine.FindPath(ctx.roots, path, _ => true) ?? Engine.FindPath(Engine.roots.FindAll(r => r.keep), path, _ => true);
            // In a prefab the path may also start with the root's own name.
            else g = path.Length == 0 ? ctx.root : ctx.root.transform.Find(path)?.gameObject ?? Engine.FindPath(new[] { ctx.root }, path, _ => true);
            if (g == null) throw ctx.Error("ref '" + path + "' for '" + where + "' not found");
            if (t.IsAssignableFrom(typeof(GameObject))) return g;
            var c = g.GetComponent(t);
            if (c == null) throw ctx.Error("ref '" + path + "' for '" + where + "': no " + t.Name + " on '" + g.name + "'");
            return c;
        }
    }
}
