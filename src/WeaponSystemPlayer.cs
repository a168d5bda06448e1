/*
 * Extends WeaponSystem with two additions: after base.SetActiveWeapon runs with an index inside
 * weapons, it passes that weapon to the registered listeners, and while walking it bobs its local
 * position on a sine wave around the position it had when walking began. startWalking captures
 * that rest position and stopWalking puts it back, so Update overwrites any other move of the
 * transform made while walking.
 */
using UnityEngine;

/// <summary>
/// The player's WeaponSystem: tells listeners which weapon became active, and sways up and down
/// between startWalking and stopWalking.
/// </summary>
public class WeaponSystemPlayer : WeaponSystem {
    public delegate void OnWeaponChanged(WeaponSystemPlayer weaponSystem, Weapon weapon);

    public float swayHeight = 0.02f;
    public float swaySpeed = 8f;

    private OnWeaponChanged weaponListeners;
    private bool walking;
    private float walkTime;
    private Vector3 restPosition;

    public void AddWeaponListener(OnWeaponChanged listener) {
        // Removing first keeps a listener from being added twice, so it is called once per change.
        weaponListeners -= listener;
        weaponListeners += listener;
    }

    public void RemoveWeaponListener(OnWeaponChanged listener) {
        weaponListeners -= listener;
    }

    public override void SetActiveWeapon(int index) {
        base.SetActiveWeapon(index);
        // An invalid index changes nothing, so nobody is told.
        if (weaponListeners != null && index >= 0 && index < weapons.Length) {
            weaponListeners(this, weapons[index]);
        }
    }

    public void startWalking() {
        if (!walking) {
            walking = true;
            walkTime = 0f;
            restPosition = transform.localPosition;
        }
    }

    public void stopWalking() {
        if (walking) {
            walking = false;
            transform.localPosition = restPosition;
        }
    }

    void Update() {
        if (walking) {
            walkTime += Time.deltaTime;
            transform.localPosition = restPosition + Vector3.up * (Mathf.Sin(walkTime * swaySpeed) * swayHeight);
        }
    }
}
