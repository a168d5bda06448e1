using UnityEngine;

namespace GALTARIO.Game.Actor
{
    /// <summary>
    /// An enemy run by this client alone, outside the network: it is in play from its start, and
    /// each frame it reads its sensor and fires its weapons at what the sensor sees.
    /// </summary>
    public class LocalEnemyActor : GameActor
    {
        protected override void Start()
        {
            base.Start();

            if (!IsDead) {
                startPlaying();
            }
        }

        protected virtual void Update()
        {
            if (!IsPlaying) {
                return;
            }

            // A disabled sensor (e.g. a tracker without a target) is not read.
            if (sensor != null && sensor.enabled) {
                sensor.updateState();
                lookAtPoint = sensor.IsRrayHit && sensor.CurrentActor != null ? sensor.HitInfo.point : Vector3.zero;
            }
            updateWeaponSystem(lookAtPoint);
        }
    }
}
