/*
 * Drives how one rewarded-ad button looks and behaves. On start it uses its button type to decide
 * whether it grants a bonus and can cool down, and it fills the bonus label with the reward
 * percentage. It then finds an AdButtonManager in its parents, registers with it and sends its
 * clicks to it. From then on the manager calls updateNormalState or updateCooldownState; the
 * manager sets isOnCooldown, and updateNormalState clears it. Without a manager the button stays
 * disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.UI
{
    public class AdButtonFyber : MonoBehaviour
    {
		public AdButtonManager manager;

        public Button MyButton;
        public Text ButtonLabel;
        public Text BonusLabel;
        public AdButtonType ButtonType;

        public bool hasBonuses;
		public bool canCooldown;
		public bool isOnCooldown;
		
		/// <summary>
		/// Leaving cooldown clears the flag and relocalizes the main label, because the countdown
		/// had overwritten its text. Otherwise the interactable flag is written only when it
		/// differs from adAvailable. In every branch a hidden bonus label is re-enabled and
		/// relocalized.
		/// </summary>
		public void updateNormalState(bool adAvailable) {
            if (isOnCooldown) {
                isOnCooldown = false;
                if (adAvailable) {
                    MyButton.interactable = true;
                } else {
                    MyButton.interactable = false;
                }
                if (ButtonLabel != null) {
                    ButtonLabel.GetComponent<SmartLabel>().LocalizeLabel();
                }
                if (BonusLabel != null && !BonusLabel.enabled) {
                    BonusLabel.enabled = true;
                    BonusLabel.GetComponent<SmartLabel>().LocalizeLabel();
                }
            } else {
                if (adAvailable) {
                    if (!MyButton.interactable) {
                        MyButton.interactable = true;
                    }
                    if (BonusLabel != null && !BonusLabel.enabled) {
                        BonusLabel.enabled = true;
                        BonusLabel.GetComponent<SmartLabel>().LocalizeLabel();
                    }
                } else {
                    if (MyButton.interactable) {
                        MyButton.interactable = false;
                    }
                    if (BonusLabel != null && !BonusLabel.enabled) {
                        BonusLabel.enabled = true;
                        BonusLabel.GetComponent<SmartLabel>().LocalizeLabel();
                    }
                }
            }
        }

		/// <summary>
		/// The duration is in ticks, as TimeSpan(long) reads it. Example: 54,000,000,000 ticks
		/// shows "1:30:00" and 900,000,000 shows "1:30". A duration of zero or less restores the
		/// localized text.
		/// </summary>
		public void updateCooldownState(long duration) {
			if (MyButton.interactable) {
				MyButton.interactable = false;
			}

			if (BonusLabel != null && BonusLabel.enabled) {
				BonusLabel.enabled = false;
			}

			if (ButtonLabel != null) {
				if (duration > 0) {
					TimeSpan time = new TimeSpan(duration);
					if (time.Hours > 0) {
						ButtonLabel.text = string.Format("{0:#0}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
					} else {
						ButtonLabel.text = string.Format("{0:#0}:{1:00}", time.Minutes, time.Seconds);
					}
				} else {
					ButtonLabel.GetComponent<SmartLabel>().LocalizeLabel();
				}
			}
		}
		
		void Start() {
            if (MyButton == null) {
                configureDependencies(gameObject);
            }

			// Only the two bonus types set these, so hasBonuses and canCooldown always agree here.
			hasBonuses = ButtonType == AdButtonType.SmallBonus || ButtonType == AdButtonType.BigBonus;
			canCooldown = ButtonType == AdButtonType.SmallBonus || ButtonType == AdButtonType.BigBonus;
			isOnCooldown = false;

			if (BonusLabel != null && hasBonuses) {
				SmartLabel label = BonusLabel.GetComponent<SmartLabel>();
				// The multiplier becomes a percentage argument for the label; for example, 0.5
				// becomes 50.
				label.arguments = new object[] { (float)(ButtonType == AdButtonType.SmallBonus ? GameplayRewards.smallMultiplier : GameplayRewards.bigMultiplier) * 100f };
				label.LocalizeLabel();
			}

			// Registering makes the manager check the buttons at once, so MyButton must already be
			// set at this point.
			manager = GetComponentInParent<AdButtonManager>();
			if (manager != null) {
				MyButton.onClick.AddListener(() => { onClick(); });
				manager.registerButton(this);
			} else {
				MyButton.interactable = false;
			}
		}

		void onClick() {
			if (manager != null) {
				manager.buttonCLicked(this);
			}
		}

        void configureDependencies(GameObject owner) {
        }
    }
}
