/*
 * Holds the shared state and contract for weapon shooters. ShooterState keeps timers, ammo counts
 * and accuracy, and scales the reload time by the owning shooter's skill properties. BaseShooter
 * declares the abstract firing and setup methods and supplies neutral defaults for the rest. It
 * also holds a static table of lower and upper bounds that setupWeapon applies to a RayWeapon's
 * stats. ResetState must create that table and rewind its index before setupWeapon reads it.
 */
using System;

using UnityEngine;

using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Skill;
using GALTARIO.Util;

using CodeStage.AntiCheat.ObscuredTypes;

namespace GALTARIO.Game.Weapon.Shooting
{
	[Serializable]
	public class ShooterState
	{
		/// <summary>
		/// Set through SetShooter. While it is null, getReloadTime ignores skill multipliers.
		/// </summary>
		BaseShooter shooter;

		public float shootTime;
		public float _reloadTime;
		public float shootTimer;		//!< @brief shooting timer

		public float reloadTimer;		//!< @brief reload timer

		public int currentClipCount;	//!< @brief current clip count
		public int currentAmmoCount;	//!< @brief current ammo count

		public int prevClipCount;	//!< @brief prev clip count
		public int prevAmmoCount;	//!< @brief prev ammo count

		public float currentAccuracy;	//!< @brief current accuracy

		/// <summary>
		/// Only stored and returned here. The code that reads it is not in this class.
		/// </summary>
		bool ignoreReloadTimer = false;

		public void setReloadTime(float reloadTime)
		{
			_reloadTime = reloadTime;
		}

		public float getReloadTime()
		{
			// For example, a base time of 2 with a multiplier of 0.5 gives 1.
			if (shooter != null && shooter.skillProperties != null)
				return _reloadTime * shooter.skillProperties.ClipReloadTimeMultiplier;

			return _reloadTime;
		}

		public bool getIgnoreReloadTimer()
		{
			return ignoreReloadTimer;
		}

		public void setIgnoreReloadTimer(bool state)
		{
			ignoreReloadTimer = state;
		}

		public void SetShooter(BaseShooter shooter)
		{
			this.shooter = shooter;
		}
	}

	public abstract class BaseShooter : MonoBehaviourEx, IShooter
	{
		[Header("Shooter state")]
		public ShooterState shooterState;

		[SerializeField]
		[Header("Live data")]
		protected BaseActor parentActor;

		[SerializeField]
		protected ShootingMode shootingMode;

		static Logger logger = LogManager.GetCurrentClassLogger();

		GALTARIO.Common.Model.ID currentWeaponId;

		public ISkillProperties skillProperties;
		protected Action<object> resetState = null;

		public abstract float BaseAccuracy();
		public abstract void SetWeapon(GALTARIO.Game.Model.WeaponModel model);
		public abstract void ResetWeapon();

		public abstract void UpdateState(Vector3 shootPoint);

		public abstract bool Shoot(float shootDelay);
		public abstract bool ShootAt(Vector3 point, float shootDelay);

		protected virtual void OnEnable()
		{
			// ResetWeapon runs on every enable. PlayerWeaponManager.changeWeapon's SetActive(true)
			// therefore resets a weapon as it is selected.
			ResetWeapon();

			logger.Log("OnEnable {0} gameObject={1}", this, this.gameObject.GetHierarchy());
		}

		protected virtual void OnDisable()
		{
			logger.Log("OnDisable {0} gameObject={1}", this, this.gameObject.GetHierarchy());
		}

		public virtual GALTARIO.Common.Model.ID getWeaponModelId()
		{
			return currentWeaponId;
		}

		protected virtual void SetWeaponModelId(GALTARIO.Common.Model.ID weaponModelId)
		{
			this.currentWeaponId = weaponModelId;
		}

		public virtual BaseActor GetParentActor()
		{
			return parentActor;
		}

		public virtual void SetParentActor(BaseActor actor)
		{
			logger.Log("SetParentActor {0} actor={1}", this, actor);

			parentActor = actor;
		}

		public virtual ShootingMode GetShootingMode()
		{
			return shootingMode;
		}

		public virtual void SetShootingMode(ShootingMode shootingMode)
		{
			// Assigning the same mode again is a silent no-op.
			if (this.shootingMode != shootingMode)
			{
				logger.Log("SetShootingMode {0} shootingMode {1} -> {2}", this, this.shootingMode, shootingMode);

				this.shootingMode = shootingMode;
			}
		}

		#region BaseShooter contract

		public virtual void Setup3DCanvas(WeaponMountPosition pos)
		{

		}

		public virtual void StopShooting()
		{

		}

		public virtual bool Reload()
		{
			return false;
		}

		public virtual void Resurrect()
		{
			ResetWeapon();
		}

		public virtual void UpdateShooter(int currentClipCount, int currentAmmoCount)
		{
		}

		public virtual bool StateChanged()
		{
			return false;
		}

		public virtual void ResetStateChanged()
		{

		}

		/// <summary>
		/// Rounds ready to fire.
		/// </summary>
		public virtual int getShootingPotential()
		{
			// The base version counts only ammo already loaded.
			return shooterState.currentAmmoCount;
		}

		/// <summary>
		/// Rounds the running reload brings.
		/// </summary>
		public virtual int getReloadAmount()
		{
			return 0;
		}

		public virtual void ResetState(object c)
		{
			// The table is built once per process and shared by all shooters. Setting limitCount
			// to 0 marks it as not yet scaled, so the next setupWeapon divides it by 10.
			if (weaponLimits == null)
			{
				weaponLimits = new float[] { 10f, 10f, 0f, 10f, 60f, 0f, 300f, 0f, 0f, 1f, 0f, 0f, 600f, 10f, 600f, 120f, 2880f, 2f, 1000f, 10f, 10f, 10f, 1f, 1f };
				limitCount = 0;
			}

			if (resetState != null)
			{
				// Rewinding to -1 makes the pre-increment in setupWeapon start at entry 0. Without
				// a delegate, nothing is rewound or invoked.
				limitIndex = -1;
				resetState(c);
			}
		}
		#endregion

		static float[] weaponLimits;
		static int limitIndex;
		static int limitCount;

		public static void setupWeapon(RayWeapon w)
		{
			XDebug.Log("setupWeapon {0}", w.name);

			// Scaling happens once: limitCount becomes 12 and stops it repeating. Entry i pairs
			// with entry i+12, and both are divided by 10, so a stored 10 becomes 1.
			if (limitCount == 0)
			{
				limitCount = 12;

				for (int i = 0; i < limitCount; i++)
				{
					weaponLimits[i] /= 10;
					weaponLimits[i + limitCount] /= 10;
				}
			}

			// C# evaluates arguments left to right, so ++limitIndex runs before limitIndex +
			// limitCount is read. Each line therefore pairs entry k with entry k+12. After the
			// twelve calls, limitIndex is 11, so a second run without ResetState would read past
			// the 24 entries.
			nouda(ref w.clipCapacity, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.bulletsPerShot, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.shootTime, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.reloadTime, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w._damageo, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.damageVaryo, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w._accuracyo, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.accuracyDropPerShot, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.accuracyVaryFactor, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w.accuracyRecoverRate, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w._criticalHitChance, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
			nouda(ref w._criticalHitMultiplier, weaponLimits[++limitIndex], weaponLimits[limitIndex + limitCount], limitIndex);
		}

		static void nouda(ref int value, float min, float max, int index)
		{
			// Both bounds are truncated to int, so a bound of 0.5 acts as 0.
			int x = nouda<int>(value, (int)min, (int)max);

			// The field is written only when the checked value differs.
			if (x != value)
			{
				value = x;
			}
		}

		static void nouda(ref float value, float min, float max, int index)
		{
			float x = nouda<float>(value, min, max);

			if (x != value)
			{
				value = x;
			}
		}

		static void nouda(ref ObscuredFloat value, float min, float max, int index)
		{
			// The library's implicit conversions read the ObscuredFloat as a plain float and write
			// the float result back as an ObscuredFloat.
			float x = nouda<float>(value, min, max);

			if (x != value)
			{
				value = x;
			}
		}

		static T nouda<T>(T value, T min, T max) where T : IComparable
		{
			// Bounds are inclusive. A value outside them becomes min, even when it lies above max.
			// For example, with min 1 and max 5, a value of 7 returns 1 and a value of 5 returns
			// 5.
			if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
			{
				return min;
			}

			return value;
		}
	}
}
