/*
 * Turns a turret transform toward the tracked actor's aiming point while the actor is in range,
 * and back toward a rest transform otherwise. Each frame it eases the rotation with a slerp whose
 * step is Time.deltaTime × rotationSpeed.
 */
using UnityEngine;
using InControl;
using GALTARIO.Common.Unity;

namespace GALTARIO.Game.Actor
{
    /** 
     * 360 version of LookAtXY
     */
	public class LookAt360 : MonoBehaviour {
	    /**
	     * See Dude.AimingPoint
	     */
		public ActorTracker playerTracker;
        /**
         * The forz position (with sensor selected)
         */
        public Transform initial;
        /**
         * Move sensor within this object...
         */
        public Transform turret;
        /**
         * ...to match QuaternionLookAt( playerActor.AimingPoint - this.manipulator ) 
         */        
        public float rotationSpeed;
        

        private Vector3 direction;
        private Quaternion lookRotation;

        private void Awake()
        {
            // Falls back to an ActorTracker on this object or its children.
            if (playerTracker == null) {
                playerTracker = GetComponentInChildren<ActorTracker>();
            }
        }

        private void OnEnable()
        {
            // Without a tracker the component disables itself, so Update never dereferences it.
            if (playerTracker == null) {
                enabled = false;
                Debug.LogWarning("playerTracker == null");
            }
        }

        private void Update()
        {
            if (playerTracker.IsInRange) {
                direction = (playerTracker.AimingPoint.position - turret.position).normalized;
            } else {
                direction = (initial.position - turret.position).normalized;
            }
            
	        lookRotation = Quaternion.LookRotation(direction);
	        // At 60 fps with rotationSpeed 6, each frame covers a tenth of the remaining angle.
	        // Slerp clamps its step, so a value of 1 or more snaps straight to the target
	        // rotation.
	        turret.rotation = Quaternion.Slerp (turret.rotation, lookRotation, Time.deltaTime * rotationSpeed);
	    }
	}
}
