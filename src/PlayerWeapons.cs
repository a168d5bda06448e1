/*
 * Gives one object a singleton front over the player's left and right WeaponSystemPlayer.
 * Weapon-change listener registration and walk start/stop are forwarded to whichever side is
 * assigned. When configureAutoFire is set, Awake makes sure an EnemyDetector and a
 * FireControllerPlayer exist and switches the controller to auto fire.
 */
using System;
using UnityEngine;

/// <summary>
/// Each entry pairs a weapon type and mount with a prefab and a key. WeaponSystem.SetWeapon matches
/// existing weapons against the prefab's name by prefix.
/// </summary>
[Serializable]
public class PlayerWeaponConfig
{
    public WpnType weaponType;
    public WpnMount weapounMount;
    public GameObject weaponPrefab;
    public KeyCode testMountingKey;
}

public class PlayerWeapons : EVDEFEN.Common.Game.UnitySingleton<PlayerWeapons> {
    public PlayerWeaponConfig[] weaponConfig;
    
    [Tooltip("Is weapons for human or mech player (TODO: required at least for the demo).")]
    public bool IsHumanPlayer;

    public WeaponSystemPlayer weaponSystemLeft;
    public WeaponSystemPlayer weaponSystemRight;

    [Tooltip("Configure player to use auto fire automatically (TODO: convenience for testing).")]
    public bool configureAutoFire = true;
    
    protected override void Awake() {
        base.Awake();

        // Both lookups search children, but a missing component is added to this object itself.
        if (configureAutoFire) {
            var enemyDetector = GetComponentInChildren<EnemyDetector>();
            if (enemyDetector == null) {
                enemyDetector = gameObject.AddComponent<EnemyDetector>();
            }
            var fireController = GetComponentInChildren<FireControllerPlayer>();
            if(fireController == null) {
                fireController = gameObject.AddComponent<FireControllerPlayer>();
            }

            fireController.autoFire = true;
        }
    }

    /// <summary>
    /// A null delegate is ignored. The same delegate goes to both sides, so one listener hears
    /// changes from either arm. Removal needs that same delegate instance.
    /// </summary>
    public void AddWeaponListener(WeaponSystemPlayer.OnWeaponChanged onWeaponChanged) {
        if (onWeaponChanged != null) {
            if (weaponSystemLeft != null) {
                weaponSystemLeft.AddWeaponListener(onWeaponChanged);
            }
            if (weaponSystemRight != null) {
                weaponSystemRight.AddWeaponListener(onWeaponChanged);
            }
        }
    }

    public void RemoveWeaponListener(WeaponSystemPlayer.OnWeaponChanged onWeaponChanged) {
        if (onWeaponChanged != null) {
            if (weaponSystemLeft != null) {
                weaponSystemLeft.RemoveWeaponListener(onWeaponChanged);
            }
            if (weaponSystemRight != null) {
                weaponSystemRight.RemoveWeaponListener(onWeaponChanged);
            }
        }
    }
    

    /// <summary>
    /// A side left unassigned is skipped, so a setup with one arm works without errors.
    /// </summary>
    public void startWalking() {
        if (weaponSystemLeft != null) {
            weaponSystemLeft.startWalking();
        }

        if (weaponSystemRight != null) {
            weaponSystemRight.startWalking();
        }
    }

    public void stopWalking() {
        if (weaponSystemLeft != null) {
            weaponSystemLeft.stopWalking();
        }

        if (weaponSystemRight != null) {
            weaponSystemRight.stopWalking();
        }
    }
}
