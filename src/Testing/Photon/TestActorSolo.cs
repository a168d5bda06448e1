/*
 * Test actor for a single player: it registers itself as the local actor at Start and drives its
 * weapon system every frame, aiming at the point its sensor hits when that is an actor and firing
 * straight ahead otherwise. A dead actor no longer updates its weapons.
 */
using UnityEngine;
using GALTARIO.Game.Actor;

namespace Testing.Photon
{
	public class TestActorSolo : GameActor
	{
		override protected bool canRegister() {
			return true;
		}

		protected virtual void Update ()
		{
			if (IsDead) {
				return;
			}
			if (sensor != null) {
				sensor.updateState ();
				lookAtPoint = sensor.IsRrayHit && sensor.CurrentActor != null ? sensor.HitInfo.point : Vector3.zero;
			}
			updateWeaponSystem (lookAtPoint);
		}
	}
}
