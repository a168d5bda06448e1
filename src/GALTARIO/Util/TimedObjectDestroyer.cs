/*
 * Destroys its GameObject lifeTime seconds after Start, ten by default, and first reactivates it
 * in Awake if it is inactive.
 */
using UnityEngine;

namespace GALTARIO.Util {
    public class TimedObjectDestroyer : MonoBehaviour {

        public float lifeTime = 10f;
        
        void Awake () {
            // Object was probably pulled from the pool manager.
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
        }

        void Start () {
            GameObject.Destroy(gameObject, lifeTime);
        }
    }
}
