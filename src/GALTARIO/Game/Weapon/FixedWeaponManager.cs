/*
 * Fills the weapon-manager contract with one shooter and one mount position set in the Unity
 * inspector, never chosen at runtime. Each call goes straight to that shooter. With no shooter
 * set, the void calls do nothing and the bool calls return false, so callers see a weapon that
 * never fires or reloads.
 */
using UnityEngine;


using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;

namespace GALTARIO.Game.Weapon {
    public class FixedWeaponManager : AbstractWeaponManager  {

        [Header("FixedWeaponManager")]

        [SerializeField]
        protected WeaponMountPosition weaponMountPosition;

        /// <summary>
        /// Never reassigned in this class, so GetShooter returns null whenever the inspector field
        /// is left empty.
        /// </summary>
        [SerializeField]
        protected BaseShooter shooter;

        public override WeaponMountPosition GetWeaponMountPosition() {
            return weaponMountPosition;
        }

        public override BaseShooter GetShooter() {
            return shooter;
        }

        public override void UpdateState(Vector3 shootPoint) {
            if (shooter != null) {
                shooter.UpdateState(shootPoint);
            }
        }

        public override bool Shoot(float shootDelay) {
            if (shooter != null) {
                return shooter.Shoot(shootDelay);
            }
            return false;
        } 

        /// <summary>
        /// The target point and delay pass through unchanged, and the result is whatever the
        /// shooter reports.
        /// </summary>
        public override bool ShootAt(Vector3 point, float shootDelay) {
            if (shooter != null) {
                return shooter.ShootAt(point, shootDelay);
            }
            return false;
        }

        public override void StopShooting() {
            if (shooter != null) {
                shooter.StopShooting();
            }
        }

        public override bool Reload() {
            if (shooter != null) {
                return shooter.Reload();
            }
            return false;
        }

        public override void Resurrect() {
            if (shooter != null) {
                shooter.Resurrect();
            }
        }
    }
}
