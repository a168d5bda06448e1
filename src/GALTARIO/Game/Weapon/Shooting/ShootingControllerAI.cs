/*
 * Fires while the tracker's ray hits an actor and shooting is not disabled, keeping the result in
 * the public shooting flag.
 */
using UnityEngine;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.Weapon.Shooting
{
    public class ShootingControllerAI : ShootingController
    {
        public bool shootingDisabled;

        public ActorTracker tracker;

        public bool shooting;

        protected override void Awake()
        {
            base.Awake();

            // A tracker set in the inspector is kept; otherwise the first ActorTracker found on
            // this object or one of its parents is used.
            if (tracker == null)
            {
                tracker = GetComponentInParent<ActorTracker>();
            }
        }

        public override bool IsFirePressed()
        {
            // Disabling always clears the flag, whatever the tracker reports, so fire stops at
            // once.
            if (shootingDisabled)
            {
                if (shooting)
                {
                    shooting = false;
                }
            }
            else
            {
                if (tracker.IsRrayHit && tracker.CurrentActor != null)
                {
                    if (!shooting)
                    {
                        shooting = true;
                    }
                }
                else
                {
                    if (shooting)
                    {
                        shooting = false;
                    }
                }
            }

            return shooting;
        }
    }
}
