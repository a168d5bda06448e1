/*
 * Holds a weapon's tuning values as public fields: firing mode, beam, projectile, ammo, accuracy,
 * recoil, shells, effects, bullet holes and sounds. Other components fill and read these fields.
 * WeaponInstantiator fills in missing spawn transforms and the fire controller, and WeaponSystem
 * turns weapon objects on and off. Start, Fire, Reload and AddClips each throw a UnityException
 * when run, so Start throws as soon as an enabled Weapon starts. The clip and ammo getters return
 * their fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups a tag, a render material, a physics material and a bullet-hole prefab. The constructor
/// sets the tag to "Everything", so a new list entry starts with that tag and no hole prefab.
/// </summary>
[Serializable]
public class SmartBulletHoleGroup {
	public string tag;
	public Material material;
	public PhysicMaterial physicMaterial;
	public GameObject bulletHole;
	
	public SmartBulletHoleGroup() {
		tag = "Everything";
		material = null;
		physicMaterial = null;
		bulletHole = null;	
	}
}

public class Weapon : MonoBehaviour {
	/// <summary>
	/// WeaponInstantiator uses this to decide which spawn field to fill: raycastStartSpot for
	/// Raycast, projectileSpawnSpot for Projectile.
	/// </summary>
	public EasyWeaponType type;
	public Auto auto;
	
	/// <summary>
	/// WeaponInstantiator logs an error when recoil is on and this is null.
	/// </summary>
	public GameObject weaponModel;
	
	/// <summary>
	/// If this is left null, WeaponInstantiator fills it from the tagged shoot position on a
	/// Raycast weapon.
	/// </summary>
	public Transform raycastStartSpot;
	
	public string beamTypeName = "laser_beam";
	
	public float maxBeamHeat = 1.0f;
	
	public Color beamColor = Color.red;
	
	public float startBeamWidth = 0.5f;
	
	public float endBeamWidth = 1.0f;
	
	public Material beamMaterial;
	
	public GameObject projectile;
	
	/// <summary>
	/// If this is left null, WeaponInstantiator fills it from the tagged shoot position on a
	/// Projectile weapon.
	/// </summary>
	public Transform projectileSpawnSpot;
	
	public float power = 80;
	
	public float forceMultiplier = 10;
	
	public float beamPower = 1;
	
	public float range = 9999;
	
	public float rateOfFire = 10; // number of rounds per second
	
	public float powerVary;
	
	public float reloadTime = 2;
	
	public int initialClipCount = 65535;
	
	public int clipCapacity = 12;
	
	public int shotsPerRound = 1;

    public float fireTimer;
	
	public int currentClipCount;
	
	public int currentAmmoCount;
	
	public float accuracy = 80;
	
	public float accuracyDropPerShot = 1;
	
	public float accuracyVaryFactor = 1;
	
	public float accuracyRecoverRate = 0.1f;
	
	
	public float deSyncShooting;
	
	public bool recoil = true;
	
	public float recoilKickBackMin = 0.1f;
	
	public float recoilKickBackMax = 0.3f;	
	
	public float recoilRotationMin = 0.1f;
	
	public float recoilRotationMax = 0.25f;
	
	public float recoilRecoveryRate = 0.01f;
	
	public bool spitShells;
	
	public float shellSpitForce = 10;
	
	public GameObject shell;
	
	/// <summary>
	/// Filled from the tagged shell exit object when spitShells is on and this is null.
	/// </summary>
	public Transform shellSpitPosition;
	
	public bool makeMuzzleEffects = true;
	
	/// <summary>
	/// When null, this falls back to the muzzle-flash object, then to the shoot position.
	/// </summary>
	public Transform muzzleEffectsPosition;
	
	public GameObject[] muzzleEffects = new GameObject[1];
	
	public bool makeHitEffects = true;
	
	public GameObject[] hitEffects = new GameObject[1];
	
	public bool makeBulletHoles = true;
	
	public List<SmartBulletHoleGroup> bulletHoleGroups = new List<SmartBulletHoleGroup>();
	
	public List<GameObject> defaultBulletHoles = new List<GameObject>();
	
	public BulletHoleSystem bhSystem;
	
	public AudioClip fireSound;
	
	public AudioClip reloadSound;
	
	/// <summary>
	/// If unset, this is taken from an AbstractFireController on the root object.
	/// </summary>
	public AbstractFireController fireController;
	
	public bool traceShooting;
	
	public IShootingWatchdog shootingWatchdog;
	
	public float TimeToReloadPercentage {
		get {
			return 0f;
		}
	}
	
	public float CurrentAccuracy {
		get {
			return 0f;
		}
	}
	
	public int CurrentClipCount {
		get { return currentClipCount; }
	}
	
	public int CurrentAmmoCount {
		get { return currentAmmoCount; }
	}
	
	/// <summary>
	/// Throws on every call; it never changes the clip counts.
	/// </summary>
	public void AddClips(int clipCount) {
		throw new UnityException("DEPRECATED Easy Weapons code - do not use");
	}
	
	/// <summary>
	/// Unity calls this on startup, so an enabled Weapon in an active scene throws right away.
	/// </summary>
	void Start() {
		throw new UnityException("DEPRECATED Easy Weapons code - do not use");
	}
	
	void Fire()
    {
		throw new UnityException("DEPRECATED Easy Weapons code - do not use");
	}
	
	public void Reload()
    {
		throw new UnityException("DEPRECATED Easy Weapons code - do not use");
	}
}
