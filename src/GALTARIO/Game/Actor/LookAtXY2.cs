/*
 * Uses the same two-axis stepping as LookAtXY, but aims at a plain Transform and is switched by
 * lookAtActive instead of a tracker's range test. Start wires both rotators to turn this transform
 * within its parent. If a scene object named TestTargetCapsule exists, Start makes it the target.
 * The height error is simply this object's y minus the target's y.
 */
using GALTARIO.Common.Unity;
using UnityEngine;

namespace GALTARIO.Game.Actor
{
    /** LookAt stuff on x & y axes */
	public class LookAtXY2 : MonoBehaviour {
        public bool lookAtActive;
        public Transform lookAtTarget;

        public RotatorX rotatorX;
        public RotatorY rotatorY;

        public float TargetAngleX;
        public float TargetHeightY;

        public float minAngleDeltaX1 = 0.5f;
        public float minAngleDeltaX2 = 0.25f;
        public float minHeightDeltaY1 = 0.2f;
        public float minHeightDeltaY2 = 0.1f;

        /// <summary>
        /// This object's own transform; both the angle and the height are measured from it.
        /// </summary>
        private Transform MySensor;

        private void Start()
        {
            if (rotatorX == null) {
                rotatorX = GetComponent<RotatorX>();
            } 
            
            if (rotatorY == null) {
                rotatorY = GetComponent<RotatorY>();
            }
            
            MySensor = gameObject.GetComponent<Transform>();
            
            // Each rotator gets this transform as child and its parent as parent.
            Transform mine = GetComponent<Transform>();
            if (rotatorX != null) {
                rotatorX.parent = mine.parent;
                rotatorX.child = mine;
            }
            if (rotatorY != null) {
                rotatorY.parent = mine.parent;
                rotatorY.child = mine;
            }
            
            // GameObject.Find looks up an active object by name. A found object replaces any
            // target set in the inspector; when none is found, the inspector value stays.
            GameObject temp = GameObject.Find("TestTargetCapsule");
            if (temp != null) {
                lookAtTarget = temp.transform;
            }
        }

        private void Update()
        {
            if (rotatorX != null) {
                // With lookAtActive off, each axis is sent back toward its origin.
                if (lookAtActive) {
            		TargetAngleX = angleBetween2DHorizontal(MySensor, lookAtTarget);
            		// With the defaults, an angle above 0.5 gets the 0.5 step, an angle between
            		// 0.25 and 0.5 gets the 0.25 step, and 0.25 or less gets none.
            		if (Mathf.Abs(TargetAngleX) > minAngleDeltaX1) {
            			if (TargetAngleX > 0) {
            			    rotatorX.RotateRight(minAngleDeltaX1);
            			} else if (TargetAngleX < 0) {
            			    rotatorX.RotateLeft(minAngleDeltaX1);
            			} 
            		} else if (Mathf.Abs(TargetAngleX) > minAngleDeltaX2) {
            			if (TargetAngleX > 0) {
            			    rotatorX.RotateRight(minAngleDeltaX2);
            			} else if (TargetAngleX < 0) {
            			    rotatorX.RotateLeft(minAngleDeltaX2);
            			} 
            		} 
            	} else if (rotatorX.localRotationX != 0) {
            		rotatorX.RotateToOrigo(minAngleDeltaX1);
            	}
            }
            
            if (rotatorY != null) {
                if (lookAtActive) {
            		// Positive when this object is above the target: heights 2.0 and 1.5 give 0.5,
            		// which exceeds 0.2, so the coarse step turns the head down.
            		TargetHeightY = (MySensor.position.y - lookAtTarget.position.y);
                	if (Mathf.Abs(TargetHeightY) > minHeightDeltaY1) {
                		if (TargetHeightY > 0) {
                		    // too high -> cannon head down
                		    rotatorY.RotateDown(minAngleDeltaX1);
                		} else {
                		    rotatorY.RotateUp(minAngleDeltaX1);
                		}
                	} else if (Mathf.Abs(TargetHeightY) > minHeightDeltaY2) {
                		if (TargetHeightY > 0) {
                		    rotatorY.RotateDown(minAngleDeltaX2);
                		} else {
                		    rotatorY.RotateUp(minAngleDeltaX2);
                		}
                	} 
            	} else if (rotatorY.localRotationY != 0) {
            		rotatorY.RotateToOrigo(minAngleDeltaX1);
            	}
            }
        }

        /// <summary>
        /// The same signed horizontal angle as in LookAtXY. A target directly to the right gives
        /// 90, straight ahead gives 0 and straight behind gives -180.
        /// </summary>
        private static float angleBetween2DHorizontal(Transform fromVector, Transform toPoint)
        {
            Vector3 dir1 = (toPoint.position - fromVector.position).normalized;
            Vector3 dir2 = fromVector.forward;
            dir1.y = 0; dir2.y = 0;
            float angle = Vector3.Angle(dir2, dir1);
            float cross = Vector3.Dot(Vector3.Cross(dir2, dir1).normalized, Vector3.up);
            if (cross > 0) {
                return angle;
            } else {
                return -angle;
            }
        }
	}
}
