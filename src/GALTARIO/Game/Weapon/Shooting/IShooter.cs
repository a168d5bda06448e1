/*
 * Weapon contract in which Shoot, ShootAt and Reload return a bool, alongside stopping and
 * resurrecting.
 */
using UnityEngine;

namespace GALTARIO.Game.Weapon.Shooting
{
    public interface IShooter
    {
        bool Shoot(float shootDelay);
        bool ShootAt(Vector3 point, float shootDelay);
        void StopShooting();
        bool Reload();
        void Resurrect();
    }
}
