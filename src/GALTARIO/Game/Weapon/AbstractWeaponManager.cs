using UnityEngine;

using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;

namespace GALTARIO.Game.Weapon {
    /// <summary>
    /// Weapon-manager contract that an actor drives every frame through its weapon mounts.
    /// </summary>
    public abstract class AbstractWeaponManager : MonoBehaviourEx, IShooter {

        public abstract WeaponMountPosition GetWeaponMountPosition();

        public abstract BaseShooter GetShooter();

        public abstract void UpdateState(Vector3 shootPoint);

        public abstract bool Shoot(float shootDelay);

        public abstract bool ShootAt(Vector3 point, float shootDelay);

        public abstract void StopShooting();

        public abstract bool Reload();

        public abstract void Resurrect();

        /// <summary>
        /// A manager that mounts nothing keeps its own shooter and only loads the model's values
        /// into it; without a shooter it returns null.
        /// </summary>
        public virtual GameObject AddWeapon(WeaponModel weaponModel) {
            BaseShooter shooter = GetShooter();
            if (shooter == null) {
                return null;
            }
            shooter.SetWeapon(weaponModel);
            return shooter.gameObject;
        }

        /// <summary>
        /// The prefab is not loaded here, for the same reason.
        /// </summary>
        public virtual GameObject AddWeapon(string weaponPrefabName, WeaponModel weaponModel) {
            return AddWeapon(weaponModel);
        }
    }
}
