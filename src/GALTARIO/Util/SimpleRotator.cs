/*
 * Spins the object about its local Y axis at rotationSpeed degrees per second, keeping X and Z at
 * their values from Start; at 30 and 60 frames per second it turns 0.5 degrees per frame.
 */
using UnityEngine;

namespace GALTARIO.Util {
    public class SimpleRotator : MonoBehaviour {

        private float x;
        private float z;

        public float rotationSpeed = 30f;
        public Vector3 rotationAxis = Vector3.up;

        void Start () {
            x = transform.localRotation.eulerAngles.x;
            z = transform.localRotation.eulerAngles.z;
        }

        // Update is called once per frame
        public void Update () {
            transform.localRotation = Quaternion.Euler(x, transform.localRotation.eulerAngles.y + (rotationSpeed * Time.deltaTime), z);
        }
    }
}
