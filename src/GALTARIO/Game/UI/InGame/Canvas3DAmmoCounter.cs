/*
 * Shows a weapon's ammo and clip counts on a UI canvas and fills a reload image from the shooter's
 * cooldown and reload timers. SetShooter binds the RaycastShooter and must run before UpdateState,
 * which reads the shooter's state on every call. The blinking during reload keeps its timing in
 * fields between calls, so it only advances as often as UpdateState is called.
 */
using GALTARIO.Game.Weapon.Shooting;
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Game.UI.InGame
{
    public class Canvas3DAmmoCounter : MonoBehaviour
    {
        public Text ClipCount;
        public Image ClipImage;
        public Text AmmoCount;
        public Image Reload;

        private RaycastShooter _shooter;

        private bool singleShot = false;

        public void SetShooter(RaycastShooter shooter)
        {
            _shooter = shooter;
            // A clip capacity of 1 counts as single shot: the clip widgets are hidden and
            // AmmoCount shows the clip count.
            singleShot = _shooter.weapon.clipCapacity == 1;
            if (singleShot)
            {
                ClipCount.gameObject.SetActive(false);
                ClipImage.gameObject.SetActive(false);
            }
            UpdateState();
        }

        private float hideTime;
        private bool visible;
        public float flashDelay = 0.5f;

        public void UpdateState()
        {
            ShooterState state = _shooter.shooterState;
            if (singleShot)
            {
                AmmoCount.text = state.currentClipCount.ToString();
            }
            else
            {
                AmmoCount.text = state.currentAmmoCount.ToString();
                ClipCount.text = state.currentClipCount.ToString();
            }


            float fillAmount;
            // The shoot cooldown takes precedence over reload. The fill grows as the timer runs
            // down; for example, shootTimer 0.25 out of shootTime 1 gives 0.75.
            if (state.shootTimer > 0f) 
            {
                fillAmount = 1f - (state.shootTimer / state.shootTime);
            } 
            else if (state.reloadTimer > 0f) 
            {
                // The count blinks while reloading: with flashDelay 0.5 it toggles every half
                // second. When visible it shows the full clip capacity, or the clip count for
                // single shot.
                if (Time.time > hideTime)
                {
                    hideTime = Time.time + flashDelay;
                    visible = !visible;
                }
                if (visible)
                {
                    if (singleShot)
                    {
                        AmmoCount.text = state.currentClipCount.ToString();
                    }
                    else
                    {
                        AmmoCount.text = _shooter.weapon.clipCapacity.ToString();
                    }
                }
                else
                {
                    AmmoCount.text = string.Empty;
                }
                fillAmount = 1f - (state.reloadTimer / state.getReloadTime());
            }
            else 
            {
                // With neither timer running, the image is empty.
                fillAmount = 0f;
            }
            Reload.fillAmount = fillAmount;
        }
    }
}
