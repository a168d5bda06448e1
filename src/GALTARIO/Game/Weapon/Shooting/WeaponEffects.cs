using System;

using UnityEngine;

using GALTARIO.Common.Audio;
using GALTARIO.Util;

namespace GALTARIO.Game.Weapon.Shooting
{
	using Animation = UnityEngine.Animation;
	[Serializable]
	public class WeaponEffects
	{
		#region Weapon Effects
		public AudioClip shootSound;   //!< Sound that get played when weapon is fired
		public AudioClip reloadSound;  //!< Sound being played when weapon is reloaded

		public AudioSource audioSource;    //!< AudioSource where weapon sounds are played

		public Transform muzzleEffectsPosition;    //!< Position where muzzle flash and casings are spawned
		public GameObject muzzleEffects;   //!< Muzzle flash effect spawned when a shot is fired
        public GameObject shootingEffects;   //!< Weapon effect spawned when a shot is fired
		public Animation[] shootingAnimations; //!< Animation played when the weapon is fired

		public GameObject hitEffects;  //!< Hit effect that is spawned at the position where the shot hits
		#endregion

		public void initWeaponEffects(GameObject parent)
		{
			// An AudioSource is added only when a clip exists. The play methods depend on this,
			// since they use audioSource whenever a clip is set.
			if (shootSound != null || reloadSound != null)
			{
				if (audioSource == null)
				{
					audioSource = parent.AddOrCreate<AudioSource>();
				}
			}
		}

		public void DisableAnimations()
		{
			// Replacing the array with an empty one turns off shooting animations for good;
			// stopShootingEffects does not restore them.
			if (shootingAnimations.Length > 0)
			{
				shootingAnimations = new Animation[0];
			}
		}

		public void playShootingEffects()
		{
			if (shootSound != null)
			{
                audioSource.PlayOneShot(shootSound, AudioManager.EffectsVolume);
			}
			if (muzzleEffects != null)
			{
                // Muzzle and shooting effects both require muzzleEffectsPosition to be assigned.
                PoolManager.Instantiate(muzzleEffects, muzzleEffectsPosition.position, muzzleEffectsPosition.rotation);
			}
            if (shootingEffects != null)
            {
                PoolManager.Instantiate(shootingEffects, muzzleEffectsPosition.position, muzzleEffectsPosition.rotation);
            }
            if (shootingAnimations.Length > 0)
			{
				for (int i = 0; i < shootingAnimations.Length; i++)
				{
					Animation a = shootingAnimations[i];

					// A running animation is not restarted, so rapid fire does not cut it short
					// each shot.
					if (!a.isPlaying)
					{
						a.Play();
					}
				}
			}
		}

		/// <summary>
		/// Remote shots play only the sound and muzzle flash, skipping shooting effects and
		/// animations.
		/// </summary>
		public void playRemoteShootingEffects()
		{
			if (shootSound != null)
			{
				audioSource.PlayOneShot(shootSound, AudioManager.EffectsVolume);
			}
			if (muzzleEffects != null)
			{
				PoolManager.Instantiate(muzzleEffects, muzzleEffectsPosition.position, muzzleEffectsPosition.rotation);
			}
		}

		public void stopShootingEffects()
		{
			if (shootingAnimations.Length > 0)
			{
				for (int i = 0; i < shootingAnimations.Length; i++)
				{
					Animation a = shootingAnimations[i];

					if (a.isPlaying)
					{
						a.Stop();
					}
				}
			}
		}

		public void playReloadEffects()
		{
			if (reloadSound != null)
			{
				audioSource.PlayOneShot(reloadSound, AudioManager.EffectsVolume);
			}
		}

		public void playHitEffects(RaycastHit hit)
		{
			// Rotates the effect's up axis onto the surface normal so it faces out of the hit
			// surface.
			PoolManager.Instantiate(hitEffects, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
		}
	}
}
