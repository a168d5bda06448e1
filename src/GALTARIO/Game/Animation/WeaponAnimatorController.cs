/*
 * Tracks whether its weapon is shooting and caches the hash of the shooting state name; neither
 * start nor stop writes to the animator.
 */
using UnityEngine;

namespace GALTARIO.Game.Animation
{
	public class WeaponAnimatorController : MonoBehaviour
	{
		public Animator animator;

		public bool isIdle;

		[Header("Shooting")]
		public string animShootingStateName = "shooting";
		int ShootingStateHash;
		public bool isShooting;


		public void initComponents ()
		{
			checkAnimator ();
		}

		public void startShooting ()
		{
			if (!isShooting)
			{
				isShooting = true;
				
				// A zero hash, left when the name is empty or initComponents was not called,
				// becomes -1 on the first start.
				if (ShootingStateHash == 0)
				{
					ShootingStateHash = -1;
				}
			}
		}

		public void stopShooting ()
		{
			if (isShooting)
			{
				isShooting = false;
			}
		}


		void checkAnimator ()
		{
			if (!string.IsNullOrEmpty (animShootingStateName))
			{
				ShootingStateHash = Animator.StringToHash (animShootingStateName);
			}
		}
	}
}
