using System;

using UnityEngine;

namespace GALTARIO.Game.Weapon.Shooting
{
	[Serializable]
	public class RecoilEffects
	{
		public bool enabled;  //!< If recoil effect should be shown

		#region Weapon Recoil Effect
		public Transform recoilPivot;  //!< The position where the recoil offsets itself (i.e the non-recoiled position)
		public Transform recoilModel;  //!< The weapon model that gets playing the recoil

		public float recoilKickBackMin = 0.01f;    //!< The minimum recoil kickback
		public float recoilKickBackMax = 0.05f;    //!< The maximum recoil kickback
		public float recoilRotationMin = 1f;   //!< The minimum recoil rotation
		public float recoilRotationMax = 2f;   //!< The maximum recoil rotation

		public float recoilRecoveryRate = 5f;  //!< The recovery rate of the recoil (i.e how fast the gun recovers from the recoil

		Vector3 move = new Vector3(0f, 0f, 0f);    //!< The backward z-movement of the recoil
		Vector3 rotate = new Vector3(0f, 0f, 0f);  //!< The up y-movement of the recoil
		#endregion

		public void initRecoilEffects()
		{
			if (enabled)
			{
				// Recoil is switched off when either transform is missing, because both play
				// methods use them without checks.
				if (recoilModel == null || recoilPivot == null)
				{
					enabled = false;
				}
			}
		}

		public void playRecoil()
		{
			float dist = UnityEngine.Random.Range(recoilKickBackMin, recoilKickBackMax);
			float rec = UnityEngine.Random.Range(recoilRotationMin, recoilRotationMax);

			// Kickback moves backward along local z and rotation is negative around local x, both
			// random within their min and max.
			move.z = -dist;
			recoilModel.Translate(move, Space.Self);

			rotate.x = -rec;
			recoilModel.Rotate(rotate, Space.Self);
		}

		public void playRecoilRecovery()
		{
			// Moves a fraction of rate times delta time toward the pivot each frame. At rate 5 and
			// 60 fps that is about 8% per frame, which eases out rather than stopping at a fixed
			// time.
			recoilModel.position = Vector3.Lerp(recoilModel.position, recoilPivot.position, recoilRecoveryRate * Time.deltaTime);
			recoilModel.rotation = Quaternion.Lerp(recoilModel.rotation, recoilPivot.rotation, recoilRecoveryRate * Time.deltaTime);
		}
	}
}
