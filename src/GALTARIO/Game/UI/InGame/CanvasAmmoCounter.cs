using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.Weapon;
using GALTARIO.Common.InputSystem;

namespace GALTARIO.Game.UI.InGame {
    public class CanvasAmmoCounter : MonoBehaviour {
        public float flashDelay = 0.5f;

        public Text AmmoCount;
        public Image Reload;

        private BaseShooter _shooter;
        private ShooterState _state;

        private float hideTime;
        private bool visible;
        private bool _originalFillDir;
        private UnityAction _reloadAction;
		
		public void SetShooter(BaseShooter shooter) {
		    Button button = gameObject.GetComponent<Button>();
		    if (_reloadAction != null) {
		        button.onClick.RemoveListener(_reloadAction);
		    }
		    _reloadAction = () => shooter.Reload();
		    button.onClick.AddListener(_reloadAction);
			_shooter = shooter;
            // Grab the fill direction from the assigned reload image
            _originalFillDir = Reload.fillClockwise;
		}

        void Update() {
			if (_shooter == null) {
				return;
			}
			// The reload key does what a click on the counter does.
			if (GALTARIOInput.GetButtonDown(VirtualKey.AMMO)) {
				_shooter.Reload();
			}

            AmmoCount.text = _shooter.getShootingPotential().ToString();

            // We only need to update our images when we're reloading or shooting
            float fill;
            ShooterState state = _shooter.shooterState;
            if (state.shootTimer > 0) {
                // Shooter is shooting
                fill = 1f - state.shootTimer / state.shootTime;
                Reload.fillClockwise = _originalFillDir;
            }
            else if (state.reloadTimer > 0) {
                // Shooter is reloading
                Reload.fillClockwise = !_originalFillDir;

                // Flash if needed
                if (Time.time > hideTime) {
                    hideTime = Time.time + flashDelay;
                    visible = !visible;
                }
                AmmoCount.text = visible ? _shooter.getReloadAmount().ToString() : string.Empty;

                // Set our fill amount
                fill = 1f - state.reloadTimer / state.getReloadTime();
            }
            else {
                // Shooter is neither shooting nor reloading
                fill = 0f;
            }

            Reload.fillAmount = fill;
        }
    }
}
