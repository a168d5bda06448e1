// Stand-in for the Unity engine: Resources (JSON prefabs and text files under Host.ResourcesPath; blank art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<Object> assets = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Unity also loads .html, .htm, .yaml and .fnt files as TextAssets; files with those
        /// extensions are not found by this stub.
        /// </summary>
        static readonly string[] textExtensions = { ".json", ".txt", ".csv", ".bytes", ".xml" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            var type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = LoadPrefab(path);
                return prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = FindFile(path, textExtensions);
                if (file == null) return null;
                if (type == typeof(Object) && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && Prefabs.LooksLikePrefab(file)) return LoadPrefab(path);
                return Cached("text:" + file, () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
            }
            // Any other concrete Object type gets a blank new instance named after the last path
            // part, even when no file exists for the path, where Unity returns null for an asset
            // it cannot find.
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            int slash = path.LastIndexOf('/');
            return Cached(type.FullName + ":" + path.ToLowerInvariant(), () =>
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = path.Substring(slash + 1);
                return o;
            });
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
                return;
            }
            foreach (var kv in cache)
                if (ReferenceEquals(kv.Value, assetToUnload)) { cache.Remove(kv.Key); assets.Remove(kv.Value); break; }
        }

        internal static bool IsAsset(Object o) => assets.Contains(o);

        internal static GameObject LoadPrefab(string path)
        {
            var file = FindFile(path, new[] { ".json" });
            if (file == null) return null;
            return (GameObject)Cached("prefab:" + file, () => Prefabs.LoadAsset(file, path));
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (cache.TryGetValue(key, out var o)) return o;
            o = make();
            cache[key] = o;
            assets.Add(o);
            return o;
        }

        // <path>.<ext> under ResourcesPath, each part matched without regard to case as Unity does.
        internal static string FindFile(string path, string[] extensions)
        {
            var root = StandIn.Host.ResourcesPath;
            if (root == null || !Directory.Exists(root)) return null;
            var parts = path.Split('/');
            var dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = null;
                foreach (var d in Directory.EnumerateDirectories(dir))
                    if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                if (next == null) return null;
                dir = next;
            }
            var last = parts[parts.Length - 1];
            foreach (var ext in extensions)
            {
                var exact = Path.Combine(dir, last + ext);
                if (File.Exists(exact)) return exact;
            }
            foreach (var f in Directory.EnumerateFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
                    && Array.Exists(extensions, e => string.Equals(Path.GetExtension(f), e, StringComparison.OrdinalIgnoreCase))) return f;
            return null;
        }

        internal static void Reset()
        {
            cache.Clear();
            assets.Clear();
        }
    }
}
