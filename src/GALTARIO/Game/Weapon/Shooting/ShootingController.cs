/*
 * Base fire policy where shooting is allowed exactly when IsFirePressed reports true, with no
 * target and a distance of 0, so subclasses must override IsFirePressed and may override the rest.
 */
#region

using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;

#endregion

namespace GALTARIO.Game.Weapon.Shooting
{

    public class ShootingController : MonoBehaviourEx, IShootingController
    {
        #region IShootingController Members

        public virtual bool CanShoot()
        {
            return IsFirePressed();
        }

        public virtual float GetTargetDistance()
        {
            return 0;
        }

        /// <summary>
        /// The actor the fire decision is aimed at; input-driven controllers know of none.
        /// </summary>
        public virtual BaseActor CurrentTarget()
        {
            return null;
        }

        /// <summary>
        /// Throws unless overridden, so CanShoot fails on a bare instance.
        /// </summary>
        public virtual bool IsFirePressed()
        {
            throw new UnityException(("must override"));
        }

        public virtual bool IsFireReleased()
        {
            throw new UnityException(("must override"));
        }

        #endregion
    }
}
