/*
 * Extends a raycast sensor so it follows one target actor. initSensor picks the point to aim at,
 * and each updateState measures the distance to that point and decides whether the target is
 * within detection range. LookAt360 and LookAtXY read IsInRange, AimingPoint and LookAtPoint from
 * here to steer turrets.
 */
using InControl;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Util;
using GALTARIO.Game.Sensor;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Skill;
using GALTARIO.Common.Unity;


namespace GALTARIO.Game.Actor
{
    /**
     * Tracks a GameActor.
     * Move sensor to match the GameActor's aiming.
     */
	public class ActorTracker : RaycastSensor
	{
	    [Header("ActorTracker")]
        public BaseActor TargetActor;
        [Header("Live data")]
        public Transform AimingPoint;
        public Vector3 LookAtPoint;
        public bool IsInRange;
        
        private static Logger logger = LogManager.GetCurrentClassLogger();


        #region RaycastSensor

        public override void initSensor()
        {
            base.initSensor();

            // Without a target, the component switches itself off and skips the aiming-point
            // setup.
            if (TargetActor == null) {
                enabled = false;
                logger.LogWarning("TargetActor == null");
                return;
            }

            // Aiming point fallback order: a value set in the inspector, then a GameActor's own
            // AimingPoint, then the target's root transform.
            if (AimingPoint == null) {
                // KISS
                GameActor ga = TargetActor as GameActor;
                if (ga != null) {
                    AimingPoint = ga.AimingPoint;
                }
            }

            if (AimingPoint == null) {
                AimingPoint = TargetActor.GetComponent<Transform>();
            }
        }

        public override void updateState()
        {
            base.updateState();
            
            // When CurrentActor is not the target, TargetDistance is overwritten with the
            // straight-line distance to the aiming point. Otherwise the value left by
            // base.updateState stands.
            if (TargetActor != CurrentActor) {
                TargetDistance = (AimingPoint.position - MySensor.position).magnitude;
            }


            // The comparison is strict, so a distance exactly at MaxDetectionRange is out of
            // range. LookAtPoint lies on the sensor's forward ray at the target's distance:
            // forward (0,0,1) from the origin at distance 12 gives (0,0,12). It is zero when out
            // of range.
            IsInRange = TargetDistance < MaxDetectionRange;
            LookAtPoint = IsInRange ?
                MySensor.position + MySensor.forward * TargetDistance : 
                Vector3.zero;
        }
#endregion
	}
}
