/*
 * Caches Resources.Load results by path in one static dictionary shared by all callers. Repeat
 * loads of a path return the same object until Unload or UnloadAll removes the entry and releases
 * the asset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Common.Unity
{
    public class ResourceLoader : MonoBehaviour
    {
        private static Dictionary<string, Object> _resourceCache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            // A null or empty path returns null without touching Resources.
            if (path == null || path.Length == 0)
            {
                return default(T);
            }

            if (!_resourceCache.ContainsKey(path))
            {
                T asset = Resources.Load<T>(path);
                // A failed load is not cached, so the next call for that path tries Resources
                // again.
                if (asset == null) {
					return default(T);
				}

                _resourceCache.Add(path, asset);
            }

            return (T)_resourceCache[path];
        }

        public static void Unload(string path) {
            if (_resourceCache.ContainsKey(path)) {
                UnloadAsset(_resourceCache[path]);
                _resourceCache.Remove(path);
            }
        }

        public static void Unload(string[] paths) {
            for (int i = 0; i < paths.Length; i++) {
                Unload(paths[i]);
            }
        }

        public static void UnloadAll() {
            foreach (KeyValuePair<string, Object> resource in _resourceCache) {
                UnloadAsset(resource.Value);
            }
            // Cleared after the loop, because removing entries inside the foreach would break the
            // enumeration.
            _resourceCache.Clear();
        }

        // Unity refuses to unload GameObjects and Components; those only leave the cache.
        private static void UnloadAsset(Object asset) {
            if (!(asset is GameObject || asset is Component)) {
                Resources.UnloadAsset(asset);
            }
        }
    }
}
