/*
 * Keeps a set of Weapon objects on one mount with at most one active: the weapon at weaponIndex
 * has its game object on and all others off. Start settles the mount from the object name if it is
 * unset and fills the array from children when needed, then activates startingWeaponIndex.
 * NextWeapon and PreviousWeapon cycle with wrap-around. SetWeapon reuses a weapon whose name
 * matches the configured prefab, or instantiates the prefab as a new child placed first in the
 * array. SetWeaponFromPrefabNot swaps the array down to one freshly instantiated weapon.
 */
using System.Collections.Generic;
using EVDEFEN.Common;
using UnityEngine;
using GALTARIO.Util;

public class WeaponSystem : UnityBehaviour {
    static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();
    public WpnMount weaponMount;

    public Weapon[] weapons;

    public int startingWeaponIndex;

    /// <summary>
    /// Returns null while the index is -1 (before Start or with no weapons) or out of range.
    /// </summary>
    public Weapon CurrentWeapon {
        get { return weaponIndex >= weapons.Length || weaponIndex < 0 ? null : weapons[weaponIndex]; }
    }

    public bool autoConfig = true;

    private int weaponIndex = -1;

    protected override void Start() {
        base.Start();
        // A mount outside 1..3 counts as unset. "left" in the name is checked before "right", and
        // anything else becomes Middle.
        if ((int) weaponMount <= 0 || (int) weaponMount > 3) {
            // Guess which weapon system location we are
            weaponMount = gameObject.name.ToLower().Contains("left") ? WpnMount.Left : gameObject.name.ToLower().Contains("right") ? WpnMount.Right : WpnMount.Middle;
        }
        if(autoConfig) {
            if (weapons.Length == 0) {
                LoadWeapons();
            } else {
                // A single null slot makes the whole array be rebuilt from children, replacing the
                // inspector order.
                for (int i = 0; i < weapons.Length; ++i) {
                    if (weapons[i] == null) {
                        LoadWeapons();
                    }
                }
            }
        }
        if(weapons.Length > 0) {
            // startingWeaponIndex is not checked here. If it is out of range, SetActiveWeapon logs
            // and returns, but weaponIndex is already set, so CurrentWeapon returns null.
            weaponIndex = startingWeaponIndex;
            SetActiveWeapon(weaponIndex);
        }
    }

    /// <summary>
    /// Every weapon is turned off first and then one is turned on, so exactly one stays active. An
    /// invalid index leaves both weaponIndex and the active states unchanged.
    /// </summary>
    public virtual void SetActiveWeapon(int index) {
        if (index >= weapons.Length || index < 0) {
            Debug.LogError("Tried to switch to a weapon that does not exist.  Make sure you have all the correct weapons in your weapons array.");
            return;
        }
        weaponIndex = index;
        for (int i = 0; i < weapons.Length; i++) {
            weapons[i].gameObject.SetActive(false);

        }
        weapons[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// With 3 weapons, index 2 wraps to 0. With an empty array the index becomes 0 and
    /// SetActiveWeapon logs an error.
    /// </summary>
    public void NextWeapon() {
        weaponIndex++;
        if (weaponIndex > weapons.Length - 1) {
            weaponIndex = 0;
        }
        SetActiveWeapon(weaponIndex);
    }

    /// <summary>
    /// Index 0 wraps to Length - 1. With an empty array that is -1, and an error is logged.
    /// </summary>
    public void PreviousWeapon() {
        weaponIndex--;
        if (weaponIndex < 0) {
            weaponIndex = weapons.Length - 1;
        }
        SetActiveWeapon(weaponIndex);
    }

    /// <summary>
    /// The clone is placed at the current weapon's position and rotation, or at this object's when
    /// there is none. The prefab must contain exactly one Weapon.
    /// </summary>
    public void SetWeaponFromPrefabNot(GameObject prefab) {
        Weapon weapon = CurrentWeapon;
        var gameObject = weapon != null ? weapon.gameObject : this.gameObject;
        var instantiatedPrefab = Instantiate(prefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

        var instantiatedWeapons = instantiatedPrefab.GetComponentsInChildren<Weapon>(true);
        if (instantiatedWeapons.Length == 0) {
            logger.LogError("'{0}' is unable to instantiate 'Weapon' because it was not found from prefab '{1}'", this.GetHierarchy(), prefab.GetHierarchy());
            Destroy(instantiatedPrefab);
            return;
        }
        if (instantiatedWeapons.Length != 1) {
            logger.LogError("'{0}' is unable to instantiate 'Weapon' because it more than one weapon in prefab '{1}'", this.GetHierarchy(), prefab.GetHierarchy());
            Destroy(instantiatedPrefab);
            return;
        }
        instantiatedPrefab.transform.SetParent(this.gameObject.transform);
        // Any other entries are dropped from the array. The previous weapon is only deactivated,
        // not destroyed.
        if (weapons.Length != 1) {
            weapons = new Weapon[1];
        }
        if (weapon != null) {
            weapon.gameObject.SetActive(false);
        }

        weapons[0] = instantiatedWeapons[0];
        SetActiveWeapon(0);
        weapon = CurrentWeapon;
        logger.Log("'{0}' instantiated Weapon '{1}' from prefab '{2}'", this.GetHierarchy(), weapon.gameObject.name, prefab.GetHierarchy());
    }

    public void SetWeapon(PlayerWeaponConfig config) {
        var configuredWeaponName = config.weaponPrefab.name;
        // A prefix match lets an earlier instance whose name starts with the prefab name be reused
        // instead of creating another.
        for (int i = 0; i < weapons.Length; i++) {
            Weapon weapon2 = weapons[i];
            if (weapon2.gameObject.name.StartsWith(configuredWeaponName)) {
                logger.Log("Existing weapon #{0} '{1}' activated", i, weapon2.gameObject.name);
                SetActiveWeapon(i);
                return;
            }
        }
        logger.Log("Set weapon '{0}'", configuredWeaponName);
        Weapon weapon = CurrentWeapon;
        var gameObject = weapon != null ? weapon.gameObject : this.gameObject;
        var instantiatedPrefab = Instantiate(config.weaponPrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

        var instantiatedWeapons = instantiatedPrefab.GetComponentsInChildren<Weapon>(true);
        if (instantiatedWeapons.Length == 0) {
            logger.LogError("'{0}' is unable to instantiate 'Weapon' because it was not found from prefab '{1}'", this.GetHierarchy(), config.weaponPrefab.GetHierarchy());
            Destroy(instantiatedPrefab);
            return;
        }
        if (instantiatedWeapons.Length != 1) {
            logger.LogError("'{0}' is unable to instantiate 'Weapon' because it more than one weapon in prefab '{1}'", this.GetHierarchy(), config.weaponPrefab.GetHierarchy());
            Destroy(instantiatedPrefab);
            return;
        }
        instantiatedPrefab.transform.SetParent(this.gameObject.transform);
        // Placing the new child first keeps the hierarchy order in line with the array, where the
        // new weapon sits at index 0.
        instantiatedPrefab.transform.SetAsFirstSibling();
        // Existing weapons each move up one index.
        var temp = new List<Weapon>(weapons);
        temp.Insert(0, instantiatedWeapons[0]);
        weapons = temp.ToArray();

        SetActiveWeapon(0);
        weapon = CurrentWeapon;
        logger.Log("'{0}' instantiated Weapon '{1}' from prefab '{2}'", this.GetHierarchy(), weapon.gameObject.name, config.weaponPrefab.GetHierarchy());
    }

    private void LoadWeapons() {
        // Inactive child weapons are found too, as all but the active one are kept off. An empty
        // result leaves weapons empty, and Start then skips activation.
        weapons = GetComponentsInChildren<Weapon>(true);
        if (weapons.Length == 0) {
            logger.LogError("AutoConfig did not find any weapons for WeaponSystem in: " + this.GetHierarchy());
        }
    }
}
