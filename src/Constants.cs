/*
 * Shared enums for boot level, mech type and weapon type, plus a reload callback interface.
 */
using UnityEngine;

public enum BootLevel
{
	DEFAULT,
	WEAPON_TEST
}
public enum MechType
{
	sentry = 0,			// the default enemy mech
	kb_1n				// the default player mech
}
public interface IShootingWatchdog
{
	void startReloading (float reloadTime);
}

public enum EasyWeaponType{
	Projectile,
	Raycast,
	Beam
}

public enum Auto{
	Full,
	Semi
}

public enum BulletHoleSystem{
	Tag,
	Material,
	Physic_Material
}
