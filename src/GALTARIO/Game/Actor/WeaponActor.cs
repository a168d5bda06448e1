/*
 * Base actor for anything that carries weapons. On Awake it initialises its sensor and gathers
 * every AbstractWeaponManager below it. updateWeaponSystem, given an aim point, updates each
 * manager and fires it while the fire input is pressed, confirmShooting agrees and shooting is
 * enabled. While firing, UpdateShooters is called at most once per shooterSynchInterval, and once
 * more when firing stops.
 */
using UnityEngine;

using GALTARIO.Game.Sensor;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;

namespace GALTARIO.Game.Actor
{
	public class WeaponActor : BaseActor
	{
		static Logger logger = LogManager.GetCurrentClassLogger ();

		[Header("Sensors")]
		public RaycastSensor sensor;
		public GameObject altSensorPos;



		[Header("Weapons")]
		public bool HasWeapons;
		public GALTARIO.Game.Weapon.AbstractWeaponManager[] weaponManagers;
		public ShootingController shootingController;
		public float deSyncShooting;
		public bool shootingEnabled;

		[Header("Live data")]
		public bool shoot;
		public int shootCount;
		/// <summary>
		/// Vector3.zero means no aim point; weapons then fire with Shoot instead of ShootAt.
		/// </summary>
		protected Vector3 lookAtPoint = Vector3.zero;
		public float lastShooterSynchTime;
		public float shooterSynchInterval = 0.5f;

		protected override void Awake ()
		{
			base.Awake ();
			// create and initialize live sensor component
			if (sensor != null)
				sensor.initSensor ();

			loadWeaponSystem ();
		}

		public override void DisableShooting ()
		{
			logger.Log ("DisableShooting {0} weaponManagers={1}", this, weaponManagers.Length);
			shootingEnabled = false;
		}

		public override void EnableShooting ()
		{
			logger.Log ("EnableShooting {0} weaponManagers={1}", this, weaponManagers.Length);
			shootingEnabled = true;
		}


		protected virtual void updateWeaponSystem (Vector3 lookAtPoint)
		{
			if (HasWeapons)
			{
				// shoot depends only on fire input and confirmShooting; shootingEnabled is checked
				// per weapon, so the sync below still runs while shooting is disabled.
				shoot = shootingController == null ? false : (shootingController.IsFirePressed () && confirmShooting ());
				shootCount = 0;
				for (int i = 0, k = weaponManagers.Length; i < k; i++)
				{
					weaponManagers [i].UpdateState (lookAtPoint);
					if (shoot && shootingEnabled)
					{
						if (lookAtPoint == Vector3.zero)
						{
							// attempt to shoot as desync
							if (weaponManagers [i].Shoot (deSyncShooting))
								shootCount++;
						}
						else
						{
							// attempt to shoot at point
							if (weaponManagers [i].ShootAt (lookAtPoint, deSyncShooting))
								shootCount++;
						}
					}
				}
				if (shoot)
				{
					// Example: firing at t = 3.0 syncs and pushes the next sync past 3.5.
					if (Time.time > lastShooterSynchTime)
					{
						lastShooterSynchTime = Time.time + shooterSynchInterval;
						UpdateShooters ();
					}
				}
				else if (lastShooterSynchTime != 0)
				{
					// sync once on every stop
					for (int i = 0, k = weaponManagers.Length; i < k; i++)
					{
						// A nonzero lastShooterSynchTime marks that a firing sync happened. The
						// stop branch stops every manager, syncs once and resets the value to 0,
						// so it runs once per stop.
						weaponManagers [i].StopShooting ();
					}
					lastShooterSynchTime = 0;
					UpdateShooters ();
				}
			}
		}

		protected virtual bool confirmShooting ()
		{
			return true;
		}

		protected virtual void loadWeaponSystem ()
		{
			weaponManagers = gameObject.GetComponentsInChildren <GALTARIO.Game.Weapon.AbstractWeaponManager> ();
			logger.Log ("loadWeaponSystem {0} weaponManagers={1}", this, weaponManagers.Length);

			HasWeapons = weaponManagers.Length > 0;
			shootingEnabled = HasWeapons;
			// With a single manager there is nothing to stagger, so deSyncShooting is zeroed.
			if (weaponManagers.Length == 1)
			{
				deSyncShooting = 0;
			}

			if (shootingController == null)
			{
				// If no controller is found, shoot stays false.
				shootingController = GetComponent <ShootingController> ();
			}
		}
	}
}
