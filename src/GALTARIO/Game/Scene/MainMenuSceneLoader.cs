/*
 * Runs the main menu on top of the shared service startup: after the base Start it opens the
 * initial screen, brings Photon online if it was left offline, hides the rotating weapon object
 * and claims pending achievements. A static visit counter decides when to show an ad modal, and
 * Update maps the back and menu buttons to window navigation.
 */
using UnityEngine;
using GALTARIO.Game.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Game.Service;
using GALTARIO.Game.Service.Persistence;
using GALTARIO.Common.InputSystem;
using GALTARIO.Common.Service.Ads;

namespace GALTARIO.Game.Scene
{
	/// <summary>
	/// Holds everything that needs to be in the main menu scene including game services.
	/// </summary>
	public class MainMenuSceneLoader : DefaultSceneLoader
	{
		/// <summary>
		/// Represents the inputmethod to use on the menu screen.
		/// </summary>
		public VirtualKey BackButton = VirtualKey.BACK;

		/// <summary>
		/// Represents the inputmethod to use on the menu screen.
		/// </summary>
		public VirtualKey MenuButton = VirtualKey.MENU;

		public Transform WeaponRotator{get; private set;}

		/// <summary>
		/// Static, so it keeps counting across loads of this scene for as long as the process runs.
		/// </summary>
		public static int VisualizationCounter = 0;

		protected override void Start()
		{
			base.Start();

			UnitySingleton<WindowManager>.Instance.GoToInitialScreen();

			if(PhotonNetwork.offlineMode) {
				StartPhoton();
				// Offline means the tutorial brought the player here: it counts as done.
				Storage.GameFlags.GetInfo().TutorialDone = true;
				AchievementManager.Unlock(GCAID.TUTORIAL_DONE);
				Storage.SaveGame();
			}

			WeaponRotator = GameObject.FindGameObjectWithTag("RotatingWeapon").transform;
			WeaponRotator.gameObject.SetActive(false);

			// When claiming finishes, the callback saves progress and returns to the initial
			// screen.
			ShareModalWindow.ClaimAllAchievements(() => {
				Storage.SaveGame();
				UnitySingleton<WindowManager>.Instance.GoToInitialScreen();
			});

			VisualizationCounter ++;
			// Counts 3, 13, 23 and so on leave remainder 0, so the ad shows on the third menu
			// visit and every tenth after it.
			if((VisualizationCounter-3)%10 == 0)
				UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.AD, string.Empty, string.Empty, null);
		}

		private void StartPhoton() {
			PhotonNetwork.offlineMode = false;
			ServiceLocator.Photon.Start();
		}

		private void Update() {
			if(GALTARIOInput.GetButtonDown(BackButton))
				UnitySingleton<WindowManager>.Instance.GoBack();
			
			if(GALTARIOInput.GetButtonDown(MenuButton))
				UnitySingleton<WindowManager>.Instance.GoToInitialScreen();
		}

		private void FillAch() {
			PersistentGameFlagsInfo info = Storage.GameFlags.GetInfo();
			info.UnclaimedAchievements = new string[]{ GCAID.UNLOCK_MECH_TIER_2.id, GCAID.UNLOCK_MECH_TIER_3.id };
			info.ClaimedAchievements = new string[]{ };
			Storage.GameFlags.Info = info;
			Storage.SaveGame();
		}
	}
}
