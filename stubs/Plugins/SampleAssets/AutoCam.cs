// Stand-in for the sample-assets camera rig (UnitySampleAssets.Cameras): AutoCam follows its target.
using UnityEngine;

namespace UnitySampleAssets.Cameras
{
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        public enum UpdateType { FixedUpdate, LateUpdate }

        [SerializeField] protected Transform target;
        [SerializeField] private UpdateType updateType = UpdateType.LateUpdate;

        public Transform Target { get { return target; } }

        public virtual void SetTarget(Transform newTransform)
        {
            target = newTransform;
        }

        private void FixedUpdate()
        {
            if (target != null && updateType == UpdateType.FixedUpdate) FollowTarget(Time.deltaTime);
        }

        private void LateUpdate()
        {
            if (target != null && updateType == UpdateType.LateUpdate) FollowTarget(Time.deltaTime);
        }

        protected abstract void FollowTarget(float deltaTime);
    }

    public abstract class PivotBasedCameraRig : AbstractTargetFollower
    {
    }

    public class AutoCam : PivotBasedCameraRig
    {
        [SerializeField] private float moveSpeed = 3f;
        [SerializeField] private float turnSpeed = 1f;

        // moves towards the target and turns to look where it looks
        protected override void FollowTarget(float deltaTime)
        {
            if (deltaTime <= 0) return;
            transform.position = Vector3.Lerp(transform.position, target.position, Mathf.Clamp01(deltaTime * moveSpeed));
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Mathf.Clamp01(deltaTime * turnSpeed));
        }
    }
}
