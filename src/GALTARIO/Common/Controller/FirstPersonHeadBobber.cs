/*
 * Bobs the first-person camera up and down while the character's rigidbody moves on the ground;
 * the camera settles back to its starting height when the body stops or leaves the ground.
 */
using UnityEngine;
using Testing.FPS;

namespace GALTARIO.Common.Controller
{
    public class FirstPersonHeadBobber : MonoBehaviour
    {
        public Transform head;
        public float bobHeight = 0.05f;
        /// <summary>
        /// Radians of the bob cycle per unit walked: 3 gives about one bob every 2 units.
        /// </summary>
        public float bobRate = 3f;
        public float minSpeed = 0.1f;

        private FirstPersonController controller;
        private Rigidbody body;
        private Vector3 headStart;
        private float phase;

        private void Start()
        {
            controller = GetComponent<FirstPersonController>();
            body = GetComponent<Rigidbody>();
            if (head == null && controller != null && controller._camera != null)
            {
                head = controller._camera.transform;
            }
            if (head != null)
            {
                headStart = head.localPosition;
            }
        }

        private void Update()
        {
            if (head == null || body == null)
            {
                return;
            }
            float speed = (controller == null || controller.Grounded) ? body.velocity.magnitude : 0f;
            phase = speed > minSpeed ? phase + speed * bobRate * Time.deltaTime : 0f;
            head.localPosition = headStart + Vector3.up * (Mathf.Sin(phase) * bobHeight);
        }
    }
}
