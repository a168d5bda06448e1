using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Unity;

namespace GALTARIO.Util {

    /// <summary>
    /// Groups spawned objects under named parent GameObjects so the scene hierarchy stays tidy; all
    /// members are static and share one cache.
    /// </summary>
    public class ObjectManager : UnitySingleton<ObjectManager> {

        // Root parent name.
        private const string ROOT_NAME = "ObjectManager";

        // Cached parent GameObjects for fast lookup.
        private static Dictionary<string, GameObject> parents = new Dictionary<string, GameObject>();

        /// <summary>
        /// Get the root object using its name. Uses cached object for faster lookup.
        /// </summary>
        /// <param name="parentName">The name of the object to find.</param>
        /// <returns>The root object.</returns>
        public static GameObject GetRootObject (string parentName = ROOT_NAME) {
            GameObject parent = null;
            // A null name skips lookup and returns null, so the clone is left unparented. Each
            // name is cached on first use, so later calls search the scene again only if it was destroyed.
            if (parentName != null && (!parents.TryGetValue(parentName, out parent) || parent == null)) {
                // An existing scene object with this name is reused before a new one is made, so
                // only the first match found is ever used.
                parent = GameObject.Find(parentName);
                if (parent == null) {
                    parent = new GameObject(parentName);
                    // Keeps new parent roots at the top of the hierarchy.
                    parent.transform.SetAsFirstSibling();
                }
                // A destroyed cached object is replaced here by the one just found or made.
                parents[parentName] = parent;
            }
            return parent;
        }

        /// <summary>
        /// Instantiates an object at the default position with the default rotation.
        /// </summary>
        /// <param name="original">The object to clone.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (GameObject original) {
            // With usePosRot false, the clone keeps the prefab's own position and rotation rather
            // than zero and identity.
            return Instantiate(GetRootObject(ROOT_NAME), original, Vector3.zero, Quaternion.identity, false);
        }

        /// <summary>
        /// Instantiates an object at a specified position with the specified rotation.
        /// </summary>
        /// <param name="original">The object to clone.</param>
        /// <param name="position">Where to place the clone in the world.</param>
        /// <param name="rotation">How to rotate the clone in the world.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
            return Instantiate(GetRootObject(ROOT_NAME), original, position, rotation, true);
        }

        /// <summary>
        /// Instantiates an object under one of the root objects at the default position with the default rotation.
        /// </summary>
        /// <param name="parentName">The parent name of the clone to use.</param>
        /// <param name="original">The object to clone.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (string parentName, GameObject original) {
            return Instantiate(GetRootObject(parentName), original, Vector3.zero, Quaternion.identity, false);
        }

        /// <summary>
        /// Instantiates an object under one of the root objects at a specified position with the specified rotation.
        /// </summary>
        /// <param name="parentName">The parent name of the clone to use.</param>
        /// <param name="original">The object to clone.</param>
        /// <param name="position">Where to place the clone in the world.</param>
        /// <param name="rotation">How to rotate the clone in the world.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (string parentName, GameObject original, Vector3 position, Quaternion rotation) {
            return Instantiate(GetRootObject(parentName), original, position, rotation, true);
        }

        /// <summary>
        /// Instantiates an object under a specified parent at the default position with the default rotation.
        /// </summary>
        /// <param name="parent">The root object to which the clone is parented.</param>
        /// <param name="original">The object to clone.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (GameObject parent, GameObject original) {
            // A null parent is allowed and leaves the clone at the scene root.
            return Instantiate(parent, original, Vector3.zero, Quaternion.identity, false);
        }

        /// <summary>
        /// Instantiates an object under a specified parent at a specified position with the specified rotation
        /// </summary>
        /// <param name="parent">The root object to which the clone is parented.</param>
        /// <param name="original">The object to clone.</param>
        /// <param name="position">Where to place the clone in the world.</param>
        /// <param name="rotation">How to rotate the clone in the world.</param>
        /// <returns>Instantiated clone.</returns>
        public static GameObject Instantiate (GameObject parent, GameObject original, Vector3 position, Quaternion rotation) {
            return Instantiate(parent, original, position, rotation, true);
        }

        /// <summary>
        /// Instantiates an object under a specified parent at a default position with the default rotation or specified position and rotation.
        /// </summary>
        /// <param name="parent">The root object to which the clone is parented.</param>
        /// <param name="original">The object to clone.</param>
        /// <param name="position">Where to place the clone in the world.</param>
        /// <param name="rotation">How to rotate the clone in the world.</param>
        /// <param name="usePosRot">Whether or not to set the position and rotation of the clone.</param>
        /// <returns>Instantiated clone.</returns>
        private static GameObject Instantiate (GameObject parent, GameObject original, Vector3 position, Quaternion rotation, bool usePosRot) {
            GameObject clone;
            if (usePosRot) {
                clone = UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
            }
            else {
                clone = UnityEngine.Object.Instantiate(original) as GameObject;
            }

            if (parent != null) {
                // SetParent with its default keeps world position, so the clone stays where it was
                // placed and its local values change.
                clone.transform.SetParent(parent.transform);
            }

            return clone;
        }
    }
}
