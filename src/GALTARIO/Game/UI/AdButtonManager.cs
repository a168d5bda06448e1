/*
 * Keeps every registered ad button in step with the rewarded-ad service. On enable it fetches the
 * service, refreshes the buttons, and then refreshes them once a second from a coroutine. For
 * buttons that can cool down, each refresh reads the next allowed ad time from the saved game
 * flags. It then shows either a countdown or the normal state, and it requests a new ad when a
 * bonus button is waiting without one. A click plays a rewarded video; a finished video applies
 * the reward and, for bonus buttons, saves a cooldown timestamp that later refreshes turn into the
 * countdown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.UI
{
    public class AdButtonManager : MonoBehaviour
    {
		public List<AdButtonFyber> adButtons = new List<AdButtonFyber>();
		private IFyberContract fyber;

		/// <summary>
		/// Without the service the component disables itself, so the timer never starts.
		/// </summary>
		void OnEnable() {
			fyber = ServiceLocator.Fyber;
			if (fyber == null) {
				enabled = false;
				return;
			}
			checkButtons();
			StartCoroutine(timer());
		}

		void OnDisable() {
			StopAllCoroutines();
		}
		
		/// <summary>
		/// Duplicates are ignored. A new button is checked at once instead of waiting for the next
		/// tick.
		/// </summary>
		public void registerButton(AdButtonFyber button) {
			if (!adButtons.Contains(button)) {
				adButtons.Add(button);
				checkButtons();
			}
		}

		public void unregisterButton(AdButtonFyber button) {
			if (adButtons.Remove(button)) {
				checkButtons();
			}
		}

		/// <summary>
		/// The callback runs once the ad closes. Buttons are refreshed whatever the result, but
		/// rewards are given only for an ad watched to the end.
		/// </summary>
		public void buttonCLicked(AdButtonFyber button) {
			fyber.ShowRewardedVideoAd((ShowAdResult result) => {
				if (result == ShowAdResult.AdFinished) {
					giveRewards(button);
				}
				checkButtons();
			});
		}

		private IEnumerator timer() {
			YieldInstruction wait = new WaitForSeconds(1f);
			while (true) {
				checkButtons();
				yield return wait;
			}
		}

		private void checkForAds() {
			if (fyber.IsReady() && !fyber.IsAdAvailable()) {
				fyber.RequestRewardedVideoAd((result) => {
				});
			}
		}

		/// <summary>
		/// The counts are running totals, so an ad is requested once a bonus button is found that
		/// is not on cooldown. Example: if the first bonus button is cooling and the second is not,
		/// the counts at the second button are 2 and 1.
		/// </summary>
		private void checkButtons() {
			if(fyber != null && adButtons.Count > 0) {
				bool adAvailable = fyber.IsAdAvailable();
				int buttonsWithBonuses = 0;
				int buttonsOnCooldown = 0;

				for (int i = 0; i < adButtons.Count; i++) {
					checkButton(adButtons[i], adAvailable);
					if (!adAvailable && fyber.IsReady()) {
						if (adButtons[i].hasBonuses) {
							buttonsWithBonuses++;
						}
						if (adButtons[i].isOnCooldown) {
							buttonsOnCooldown++;
						}
						if (buttonsWithBonuses > buttonsOnCooldown) {
							checkForAds();
						}
					}
				}
			}
		}

		/// <summary>
		/// SmallBonus reads NextAdTimestamp and every other type reads NextAd2Timestamp. Both are
		/// UTC ticks, so a stamp 3 hours ahead leaves 108,000,000,000 ticks.
		/// </summary>
		void checkButton(AdButtonFyber button, bool adAvailable) {
			bool onCoolDown = false;
			long time = 0;
			if (button.isOnCooldown || button.canCooldown) {
				PersistentGameFlagsInfo info = Storage.GameFlags.GetInfo();
				time = button.ButtonType == AdButtonType.SmallBonus ? info.NextAdTimestamp : info.NextAd2Timestamp;
				onCoolDown = time > DateTime.UtcNow.Ticks;
			}

			if (onCoolDown) {
				button.isOnCooldown = true;
				button.updateCooldownState(time - DateTime.UtcNow.Ticks);
			} else {
				button.updateNormalState(adAvailable);
			}
		}

		/// <summary>
		/// A GameOver reward applies once, after which the button is unregistered and hidden. The
		/// bonus types set their flag, show a popup with the percentage, and save a cooldown of 3
		/// hours for the small bonus or 8 for the big one.
		/// </summary>
		void giveRewards(AdButtonFyber button) {
			AdButtonType type = button.ButtonType;

			if (type == AdButtonType.GameOver) {
				GameOverRewards gameOver = GetComponentInParent<GameOverRewards>();
				gameOver.ApplyAdBonus();
				unregisterButton(button);
				button.MyButton.gameObject.SetActive(false);
			} else if (button.ButtonType == AdButtonType.SmallBonus) {
				Storage.GameFlags.GetInfo().SmallBonusActive = true;
				WindowManager.Instance.ShowModal("menu.gameend.adpopup.title", Localization.Format("menu.popup.adbonus", new object[] { GameplayRewards.smallMultiplier * 100f }));
				Storage.GameFlags.GetInfo().NextAdTimestamp = getTimestamp(3);
				Storage.SaveGame();
				button.isOnCooldown = true;
			} else if (button.ButtonType == AdButtonType.BigBonus) {
				Storage.GameFlags.GetInfo().BigBonusActive = true;
				WindowManager.Instance.ShowModal("menu.gameend.adpopup.title", Localization.Format("menu.popup.adbonus", new object[] { GameplayRewards.bigMultiplier * 100f }));
				Storage.GameFlags.GetInfo().NextAd2Timestamp = getTimestamp(8);
				Storage.SaveGame();
				button.isOnCooldown = true;
			}
		}

		/// <summary>
		/// UTC ticks hourOffset hours from now, on the same scale checkButton compares.
		/// </summary>
		long getTimestamp(int hourOffset) {
			return DateTime.UtcNow.AddHours(hourOffset).Ticks;
		}
	}
}
