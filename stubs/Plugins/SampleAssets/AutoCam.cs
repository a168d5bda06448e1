// Stand-in for the sample-assets camera rig (UnitySampleAssets.Cameras): AutoCam follows its target.
using UnityEngine;

namespace UnitySampleAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        [SerializeField] private Transform target;
        [SerializeField] private float moveSpeed = 3f;
        [SerializeField] private float turnSpeed = 1f;

        public void SetTarget(Transform newTransform)
        {
            target = newTransform;
        }

        // moves towards the target and turns to look where it looks
        private void LateUpdate()
        {
            if (target == null || Time.deltaTime <= 0) return;
            transform.position = Vector3.Lerp(transform.position, target.position, Mathf.Clamp01(Time.deltaTime * moveSpeed));
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Mathf.Clamp01(Time.deltaTime * turnSpeed));
        }
    }
}
