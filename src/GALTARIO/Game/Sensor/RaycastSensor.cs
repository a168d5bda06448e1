/*
 * Casts a ray forward from MySensor, up to MaxDetectionRange, each time its owner calls
 * updateState, and keeps what it hit: the hit itself, the actor owning the hit collider and the
 * distance to it.
 */
using UnityEngine;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.Sensor
{
	public class RaycastSensor : MonoBehaviour
	{
		[Header("Sensor")]
		public Transform MySensor;
		public float MaxDetectionRange = 100f;

		[Header("Live data")]
		public bool IsRrayHit;
		public RaycastHit HitInfo;
		public BaseActor CurrentActor;
		/// <summary>
		/// Distance to the hit, 0 when the ray hit nothing.
		/// </summary>
		public float TargetDistance;

		/// <summary>
		/// Without a sensor transform the ray starts from this object.
		/// </summary>
		public virtual void initSensor ()
		{
			if (MySensor == null)
				MySensor = transform;
		}

		public virtual void updateState ()
		{
			if (MySensor == null)
				initSensor ();

			RaycastHit hit;
			IsRrayHit = Physics.Raycast (MySensor.position, MySensor.forward, out hit, MaxDetectionRange);
			HitInfo = hit;
			CurrentActor = IsRrayHit ? hit.collider.GetComponentInParent<BaseActor> () : null;
			TargetDistance = IsRrayHit ? hit.distance : 0f;
		}
	}
}
