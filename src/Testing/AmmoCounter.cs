/*
 * Shows the local player's ammo in a Text. The component stays disabled until the BaseActor topic
 * reports the local actor active. Each activation resets shooterCount to -1, so the next Update
 * scans the actor's active weapon managers for RaycastShooters and picks a text format for one or
 * two of them. Later Updates fill that format with the shooters' current ammo counts.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;

namespace Testing
{
    [RequireComponent(typeof(Text))]
    public class AmmoCounter : MonoBehaviour
    {
        private const string NO_AMMO = "[no ammo]";

        public Text displayText;
        public int shooterCount;
        public RaycastShooter[] shooters;
        public AbstractWeaponManager[] weaponManagers;

        private BaseActor actor;
        private string textFormat = NO_AMMO;

        private void Start()
        {
            displayText = GetComponent<Text>();
            // Disabled until a local actor activates, because Update reads actor without a null
            // check.
            enabled = false;
            shooters = new RaycastShooter[2];
            TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnActivated);
        }

        private void OnDestroy()
        {
            TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnActivated);
        }

        private void OnActivated(BaseActor instance, bool activated)
        {
            if(activated && instance.isLocal)
            {
                actor = instance;
                enabled = true;
            }
            else if (instance == actor)
            {
                actor = null;
                enabled = false;
            }

            // -1 means not scanned yet; it is set on every event so that a new actor is rescanned.
            shooterCount = -1;
        }

        private void Update()
        {
            if (actor.IsDead)
            {
                displayText.text = NO_AMMO;
            }
            else switch (shooterCount)
            {
                // Scanning takes one frame; the text is first written on the following Update.
                case -1:
                    loadShooters();
                    break;
                case 1:
                    displayText.text = string.Format(textFormat, getAmmo(0));
                    break;
                case 2:
                    displayText.text = string.Format(textFormat, getAmmo(0), getAmmo(1));
                    break;
                // Zero shooters or more than two: the fallback text is shown once, and textFormat
                // is switched to it so later frames skip the assignment.
                default:
                    if (textFormat != NO_AMMO) {
                        textFormat = NO_AMMO;
                        displayText.text = textFormat;
                    }
                    break;
            }
        }

        private int getAmmo(int weaponIndex)
        {
            return shooters[weaponIndex].shooterState.currentAmmoCount;
        }

        private void loadShooters()
        {
            shooterCount = 0;

            // false excludes inactive children, so weapons on disabled objects are not counted.
            weaponManagers = actor.gameObject.GetComponentsInChildren<AbstractWeaponManager>(false);
            for (int index = 0; index < weaponManagers.Length; index++)
            {
                RaycastShooter shooter = weaponManagers[index].GetComponentInChildren<RaycastShooter>();
                if (shooter != null)
                {
                    if (shooterCount < shooters.Length) shooters[shooterCount] = shooter;
                    shooterCount++;
                }
            }

            // Two managers that each hold a RaycastShooter give "Ammo {0}+{1}", shown for example
            // as "Ammo 12+30".
            switch (shooterCount)
            {
                case 1:
                    textFormat = "Ammo {0}";
                    break;
                case 2:
                    textFormat = "Ammo {0}+{1}";
                    break;
                default:
                    textFormat = string.Empty;
                    break;
            }
        }
    }
}
