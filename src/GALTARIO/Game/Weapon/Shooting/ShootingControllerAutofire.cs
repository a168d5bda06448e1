/*
 * Fires automatically whenever the raycast sensor hits an actor, and exposes the sensor's distance
 * and hit actor as the target.
 */
using UnityEngine;
using GALTARIO.Game.Sensor;

namespace GALTARIO.Game.Weapon.Shooting
{
    public class ShootingControllerAutofire : ShootingController
    {
        public RaycastSensor sensor;

        public override bool CanShoot()
        {
            return sensor.IsRrayHit && sensor.CurrentActor != null;
        }

        public override float GetTargetDistance()
        {
            return sensor.TargetDistance;
        }

        public override GALTARIO.Game.Actor.BaseActor CurrentTarget()
        {
            // Checks for a missing sensor as well as a miss, returning null in either case.
            return sensor != null && sensor.IsRrayHit ? sensor.CurrentActor : null;
        }

        public override bool IsFirePressed()
        {
            return CanShoot();
        }
    }
}
