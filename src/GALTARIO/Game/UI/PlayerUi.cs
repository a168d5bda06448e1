/*
 * Heads-up panel for the local player's mech. It waits for the actor connector to announce the
 * local player's actor, then binds the left and right ammo counters to that actor's shooters.
 * Every frame it shows health as a bar and a percentage, or DEAD or PAUSE, along with the kill
 * count. It subscribes once, on the first enable, and unsubscribes only on destroy, so disabling
 * the panel keeps it listening. Awake looks up by name any child the inspector left unassigned,
 * and Start then sets the mech icon from the player's selection.
 */
using UnityEngine;
using UnityEngine.UI;

using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Service.PhotonPUN;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Common.Core;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.UI.InGame;

namespace GALTARIO.Game.UI
{
		public class PlayerUi: MonoBehaviour
		{
				/// <summary>
				/// Image base for the mer icon.
				/// </summary>
				public SmartImage MechIcon;
				/// <summary>
				/// Image for remaining health.
				/// </summary>
				public Image HealthBar;
				/// <summary>
				/// Text to display current health.
				/// </summary>
				public Text HealthText;
				/// <summary>
				/// Text to display kills score.
				/// </summary>
				public Text KillsText;
				/// <summary>
				/// Left weapon ammo.
				/// </summary>
				public CanvasAmmoCounter ReloadLeft;
				/// <summary>
				/// Right weapon ammo.
				/// </summary>
				public CanvasAmmoCounter ReloadRight;
				/// <summary>
				/// Set only when the local player's actor activates; until then Update returns at
				/// once and the panel stays blank.
				/// </summary>
				private BaseActor _actor;
				private BaseShooter _leftWeapon;
				private BaseShooter _rightWeapon;

				/// <summary>
				/// OnEnable can run many times, so this flag keeps the handler from being
				/// subscribed twice.
				/// </summary>
				private bool _registered = false;

				public string healthFormat = "{0:0}%";
				public string killsFormat = "{0}";
				/// <summary>
				/// -1 never equals an integer health value of zero or more, so the first Update
				/// after an enable always redraws the bar and text.
				/// </summary>
				private int prevHealth = -1;

				private void OnEnable(){
						prevHealth = -1;
						if (!_registered) {
								_registered = true;
								TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor);
						}
				}

				private void OnDestroy(){
						if (_registered) {
								TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor);
								_registered = false;
						}
				}

				/// <summary>
				/// Only activation of the local player's actor is handled; deactivations and other
				/// players' actors are ignored.
				/// </summary>
				private void OnBaseActor(BaseActor instance, bool activated)
				{
						if (activated && instance.IsLocalPlayer) {
								_actor = instance;
								_leftWeapon = null;
								_rightWeapon = null;
								// Passing true also searches inactive children, so weapons that
								// are currently hidden still get their counters bound.
								PlayerWeaponManager[] weapons = _actor.GetComponentsInChildren<PlayerWeaponManager> (true);
								for (int i = 0; i < weapons.Length; i++) {
										if (weapons [i].GetWeaponMountPosition () == GALTARIO.Game.Weapon.WeaponMountPosition.Right) {
												_rightWeapon = weapons [i].GetShooter ();
										} else if (weapons [i].GetWeaponMountPosition () == GALTARIO.Game.Weapon.WeaponMountPosition.Left) {
												_leftWeapon = weapons [i].GetShooter ();
										}
								}

								// A side with no mounted shooter hides its counter instead of
								// showing empty ammo.
								if (_rightWeapon == null) {
										ReloadRight.gameObject.SetActive (false);
								} else {
										ReloadRight.SetShooter (_rightWeapon);
								}
								if (_leftWeapon == null) {
										ReloadLeft.gameObject.SetActive (false);
								} else {
										ReloadLeft.SetShooter (_leftWeapon);
								}
						}
				}

				/// <summary>
				/// Awake this instance.
				/// </summary>
				private void Awake() {
						// Each fallback runs only when the inspector field is empty, and it finds
						// the child by its exact name.
						Transform t;
						if (HealthBar == null) {
								t = transform.FindChild ("HealthBar");
								if (t != null) {
										HealthBar = t.GetComponent<Image> ();
								}
						}
						if (HealthText == null) {
								t = transform.FindChild ("HealthAmount");
								if (t != null) {
										HealthText = t.GetComponent<Text> ();
								}
						}
						if (KillsText == null) {
								t = transform.FindChild ("Kills counter");
								if (t != null) {
										KillsText = t.GetComponent<Text> ();
								}
						}
				}

				private void Start() {
						MechIcon.SetContextModel (PlayerSelection.Mech);
				}

				/// <summary>
				/// Update this instance.
				/// </summary>
				private void Update() {
						if (_actor == null) {
								return;
						}
						if (_actor.IsDead) {
								// The text is compared before it is assigned, so it is not
								// rewritten every frame while the actor is dead.
								if (HealthText.text != "DEAD") {
										HealthText.text = "DEAD";
								}
								return;
						}
						if (_actor.IsPaused) {
								if (HealthText.text != "PAUSE") {
										HealthText.text = "PAUSE";
								}
								prevHealth = -1;
								return;
						}
						// Health is redrawn only when its integer part changes. For example, at
						// 42.7 out of 120 health, prevHealth becomes 42, perc is 42/120 = 0.35,
						// the bar fills to 0.35 and the text reads 35%.
						if (prevHealth != (int)_actor.CurrentHealth) {
								prevHealth = (int)_actor.CurrentHealth;
								if (prevHealth > 0) {
										float perc = ((float)prevHealth) / ((int)_actor.InitialHealth);
										HealthBar.fillAmount = perc;
										perc *= 100;
										HealthText.text = string.Format (healthFormat, perc);
								} else {
										// If health is zero or below while the actor is not yet
										// flagged dead, a 1% sliver and "1%" are shown instead of
										// an empty bar.
										HealthBar.fillAmount = 0.01f;
										HealthText.text = string.Format (healthFormat, 1f);
								}
						}
						// Unlike health, the kill count is formatted again on every frame.
						KillsText.text = string.Format (killsFormat, _actor.PlayerScore);
				}
		}
}
