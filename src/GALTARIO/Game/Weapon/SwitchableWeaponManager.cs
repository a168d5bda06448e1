/*
 * Weapon manager base whose subclasses can replace the active shooter at run time, logging the old
 * and new shooter on each swap.
 */
#region

using GALTARIO.Common.Unity;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;
using LogManager = GALTARIO.Util.LogManager;

#endregion

namespace GALTARIO.Game.Weapon
{

    public abstract class SwitchableWeaponManager : FixedWeaponManager
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        protected SwitchableWeaponManager(){}

        protected void SetShooter(BaseShooter shooter)
        {
            // Logged before the assignment so this.shooter still holds the previous shooter.
            logger.Log("SetShooter {0} shootingMode {1} -> {2}", this, this.shooter, shooter);
            this.shooter = shooter;
        }
    }
}
