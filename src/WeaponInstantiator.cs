/*
 * A one-shot setup that wires the Weapon below it to tagged anchor objects under its Enemy or
 * Player root, then removes itself. Awake builds tag names from weaponNumber and looks up the
 * shoot, muzzle-flash and shell-exit objects. It fills only the Weapon transform fields that are
 * still null, plus the fire controller from the root. The component destroys itself at the end of
 * a successful Awake, so it runs once and its fields can't be read afterwards.
 */
using EVDEFEN.Common;
using UnityEngine;

public class WeaponInstantiator : UnityBehaviour {
    /// <summary>
    /// The numeric value is appended to tag names, so None (0) is rejected.
    /// </summary>
    public enum WeaponNumber {
        None = 0, Weapon1 = 1, Weapon2 = 2
    }
    public WeaponNumber weaponNumber;

    public GameObject root;
    public Weapon weapon;
    public GameObject shootPos;
    public GameObject muzzleFlashPos;
    public GameObject shellExitPos;

    public string shootPosTag;
    public string muzzleFlashPosTag;
    public string shellExitPosTag;

    protected override void Awake() {
        base.Awake();
        // The early returns disable the component but skip the Destroy at the end, so it stays
        // attached and disabled.
        if (weaponNumber == WeaponNumber.None) {
            Debug.LogError("WeaponInstantiator has no valid WeaponNumber for: " + gameObject.name);
            enabled = false;
            return;
        }

        weapon = GetComponentInChildren<Weapon>();
        if(weapon == null) {
            Debug.LogError("WeaponInstantiator requires 'Weapon' component below: " + gameObject.name);
            enabled = false;
            return;
        }

        setTags();
        // An Enemy ancestor takes priority over a Player one.
        root = gameObject.FindParentWithTag("Enemy");
        if(root == null) {
            root = gameObject.FindParentWithTag("Player");
        }
        if (root == null) {
            Debug.LogError("Root error!");
            enabled = false;
            return;
        }
        shootPos = root.FindGameObjectWithTag(shootPosTag);
        // The fallback also overwrites shootPosTag itself.
        if (shootPos == null) {
            shootPosTag = "Enemy Ai Eye Position";
            shootPos = root.FindGameObjectWithTag(shootPosTag);
        }
        muzzleFlashPos = root.FindGameObjectWithTag(muzzleFlashPosTag);
        shellExitPos = root.FindGameObjectWithTag(shellExitPosTag);

        if (weapon.recoil && weapon.weaponModel == null) {
            Debug.LogError("weapon has recoil but weaponModel is NULL");
        }

        // Only the spot that matches the type is filled, and a value already set in the inspector
        // is kept.
        if (weapon.type == EasyWeaponType.Raycast) {
            if (weapon.raycastStartSpot == null) {
                if (shootPos != null) {
                    weapon.raycastStartSpot = shootPos.transform;
                } else {
                    Debug.LogError("weapon.type is Raycast but unable to find shootSpot");
                }
            }

        } else if (weapon.type == EasyWeaponType.Projectile) {
            if (weapon.projectileSpawnSpot == null) {
                if (shootPos != null) {
                    weapon.projectileSpawnSpot = shootPos.transform;
                } else {
                    Debug.LogError("weapon.type is Projectile but unable to find shootSpot");
                }
            }
        }

        // A muzzle position is only looked for when effects are on and none is set. The shoot
        // position serves as a second choice.
        if (weapon.makeMuzzleEffects && weapon.muzzleEffectsPosition == null) {
            //used same position if there is no muzzle flash position
            if (muzzleFlashPos != null) {
                weapon.muzzleEffectsPosition = muzzleFlashPos.transform;
            } else if (shootPos != null) {
                weapon.muzzleEffectsPosition = shootPos.transform;
            } else {
                Debug.LogError("weapon.makeMuzzleEffects is set but unable to find muzzleFlashSpot");
            }                
        }

        if (weapon.spitShells && weapon.shellSpitPosition == null) {
            if (shellExitPos != null) {
                weapon.shellSpitPosition = shellExitPos.transform;
            } else {
                Debug.LogError("weapon.spitShells is set but unable to find shellSpitSpot");
            }
        }

        if(weapon.fireController == null) {
            // The controller is read from the root object itself, not from its children.
            AbstractFireController fireController = root.GetComponent<AbstractFireController>();
            if (fireController != null) {
                weapon.fireController = fireController;
            }
        }
        // This removes only this component, not its game object or the Weapon.
        Destroy(this);
    }

    private void setTags() {
        shootPosTag = formatTag("Weapon Shoot Position1");
        muzzleFlashPosTag = formatTag("Weapon MuzzleFlash Position1");
        shellExitPosTag = formatTag("Weapon Shell Exit Position1");
    }

    /// <summary>
    /// Drops the template's last character and appends the number: "Weapon Shoot Position1" with
    /// Weapon2 becomes "Weapon Shoot Position2". So every template must end in exactly one
    /// replaceable character.
    /// </summary>
    private string formatTag(string tagTemplate) {
        var str = string.Format("{0}{1}", tagTemplate.Substring(0, tagTemplate.Length - 1), (int)weaponNumber);
        return str;
    }
}
