using UnityEngine;

namespace GALTARIO.Util {

    /// <summary>
    /// Only a thin wrapper over ObjectManager for now: clones are created fresh and released by
    /// destroying them.
    /// </summary>
    public class PoolManager {

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public static void WarmPool (GameObject prefab, int size) {
            
        }

        /// <summary>
        /// Instantiate the specified prefab using the pooling system.
        /// </summary>
        /// <param name="prefab">The prefab to instantiate.</param>
        public static GameObject Instantiate (GameObject prefab) {
            GameObject clone = ObjectManager.Instantiate(prefab);
            // Clones of an inactive prefab start inactive, so activation is forced here.
            clone.SetActive(true);
            return clone;
        }

        /// <summary>
        /// Instantiate the specified prefab at a position and rotation using the pooling system.
        /// </summary>
        /// <param name="prefab">The prefab to instantiate.</param>
        /// <param name="position">The position to place the prefab clone.</param>
        /// <param name="rotation">The rotation of the prefab clone.</param>
        public static GameObject Instantiate (GameObject prefab, Vector3 position, Quaternion rotation) {
            GameObject clone = ObjectManager.Instantiate(prefab, position, rotation);
            clone.SetActive(true);
            return clone;
        }

        /// <summary>
        /// Releases the object.
        /// </summary>
        /// <param name="clone">The clone to remove from the pool manager.</param>
        public static void ReleaseObject (GameObject clone) {
            // Destroy takes effect at the end of the frame, so the object is still reachable for
            // the rest of this frame.
            GameObject.Destroy(clone);
        }
    }
}
