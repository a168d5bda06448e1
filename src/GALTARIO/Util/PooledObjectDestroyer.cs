/*
 * Times out a spawned object. Start destroys the object after lifeTime seconds. After
 * colliderLifeTime seconds it disables every collider under the object and makes the object's
 * rigidbodies kinematic, so physics stops acting on it before it disappears.
 */
using UnityEngine;

namespace GALTARIO.Util {
    public class PooledObjectDestroyer : MonoBehaviour {

        public float lifeTime = 1f;
        public float colliderLifeTime = 1f;

        void Awake () {
            // Object was probably pulled from the pool manager.
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
                SetEnableColliders(true);
            }
        }

        void Start () {
            GameObject.Destroy(gameObject, lifeTime);
            Invoke("DisableColliders", colliderLifeTime);
        }

        void DisableColliders () {
            SetEnableColliders(false);
        }

        void SetEnableColliders (bool enabled) {
            // The true argument includes inactive children, so they are switched as well.
            Rigidbody[] rigidBodies = GetComponentsInChildren<Rigidbody>(true);
            Collider[] colliders = GetComponentsInChildren<Collider>(true);

            for (int i = 0; i < colliders.Length; i++) {
                colliders[i].enabled = enabled;
            }
            for (int i = 0; i < rigidBodies.Length; i++) {
                rigidBodies[i].isKinematic = !enabled;
            }
        }
    }
}
