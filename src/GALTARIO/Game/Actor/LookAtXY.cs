/*
 * Steers a turret through separate horizontal and vertical rotators so it follows the actor an
 * ActorTracker reports. Each frame it measures the signed horizontal angle and the height offset
 * to the target. The rotators are nudged by a coarse step when far off, a fine step when close,
 * and not at all inside the fine threshold. When the target is out of range, each rotator winds
 * back to its origin.
 */
using UnityEngine;
using InControl;
using GALTARIO.Common.Unity;

namespace GALTARIO.Game.Actor
{
    /** LookAt stuff on x & y axes */
	public class LookAtXY : MonoBehaviour {
		public ActorTracker playerTracker;
        public RotatorX rotatorX;
        public RotatorY rotatorY;
        
        public float TargetAngleX;
        public float TargetHeightY;
        
        public float minAngleDeltaX1 = 0.5f;
        public float minAngleDeltaX2 = 0.25f;
        public float minHeightDeltaY1 = 0.2f;
        public float minHeightDeltaY2 = 0.1f;
        
        private void Awake()
        {
            // Missing references fall back to a tracker in the children and to rotators on this
            // object. Either rotator may stay null, and its axis is then skipped.
            if (playerTracker == null) {
                playerTracker = GetComponentInChildren<ActorTracker>();
            }
            
            if (rotatorX == null) {
                rotatorX = GetComponent<RotatorX>();
            } 
            
            if (rotatorY == null) {
                rotatorY = GetComponent<RotatorY>();
            }
        }

        private void OnEnable()
        {
            // Only the tracker is required; without it the component turns off.
            if (playerTracker == null) {
                enabled = false;
                
            }
        }

        private void Update()
        {
            if (rotatorX != null) {
                if (playerTracker.IsInRange) {
            		// Two-step threshold: with 0.5 and 0.25, an angle of 3 steps by 0.5, an angle
            		// of 0.3 steps by 0.25, and 0.2 causes no movement.
            		TargetAngleX = angleBetween2DHorizontal(playerTracker.MySensor, playerTracker.AimingPoint);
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
                if (playerTracker.IsInRange) {
            		// The height error is LookAtPoint's y minus the aiming point's y. A positive
            		// value means the sensor's ray passes above the target, so the head is turned
            		// down.
            		TargetHeightY = (playerTracker.LookAtPoint.y - playerTracker.AimingPoint.position.y);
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
        /// Both directions are flattened to the horizontal plane. The sign comes from the up
        /// component of the cross product and is positive for a target to the right: forward
        /// (0,0,1) with the target at (1,0,1) gives 45. Straight ahead gives 0 and straight behind
        /// gives -180, because the zero cross falls into the negative branch.
        /// </summary>
        private static float angleBetween2DHorizontal(Transform fromVector, Transform toPoint) {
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
