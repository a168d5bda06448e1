/*
 * Runs the boot screen through a fixed chain: a server ping, an update check, a language choice,
 * then the tutorial or the main menu. Each step starts the next only from its success path or
 * callback, so no step is skipped. A failed ping shows a modal whose OK retries the ping, as often
 * as needed. A failed update check ends the chain at the update window.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.Service.Http;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using static GALTARIO.Game.Model.Storage;

namespace GALTARIO.Game.Scene {
	public class BootMenuSceneLoader : DefaultSceneLoader {
		[SerializeField]
		private ID MainMenu;

		[SerializeField]
		private ID TutorialLevel;

		private static ErrorCallback als;

		protected override void Start() {
			base.Start();
			CheckNetwork();
		}

		private void CheckNetwork() {
			if (HttpService.IsConnectionToServerOk(GameConfig.ApiServerAddress + "ping")) {
				CheckUpdates();
			}
			else {
				WindowManager.Instance.ShowModal("Network connection error", "Please connect to a reliable network and press OK", delegate() {
					CheckNetwork();
				});
			}
		}

		private void CheckUpdates() {
			// The update request is sent only when the HTTP service calls this run-state listener.
			ServiceLocator.HTTP.RegisterRunStateListener(delegate(bool active) {
				string url = GameConfig.ApiServerAddress + "check_updates";

				Dictionary<string, string> keyvalues = new Dictionary<string, string>();
				keyvalues.Add("current", GameConfig.GameBinaryVersion);
				keyvalues.Add("platform", GameConfig.GamePlatform);
				ServiceLocator.HTTP.SecurePost(url, keyvalues, delegate(object rawData, Dictionary<string, string> headers) {
					CheckLanguage();
				}, delegate(int status, Dictionary<string, string> headers) {
					WindowManager.Instance.ShowWindow(ID.Windows.BootUpdate);
				});
			});
		}

		private void CheckLanguage() {
			bool languageSelected = GameFlags.GetInfo().LanguageSelected;

			if (languageSelected) {
				LoadNextScene();
			}
			else {
				Window win = WindowManager.Instance.ShowWindow(ID.Windows.BootLanguage);
				PageLanguage pl = win.GetComponentInChildren<PageLanguage>();

				// The flag is saved before loading, so later boots skip the language window.
				pl.OnLanguageConfirmed += delegate() {
					GameFlags.GetInfo().LanguageSelected = true;
					SaveGame();
					LoadNextScene();
				};
			}
		}

		private void LoadNextScene() {
			if (!GameFlags.GetInfo().TutorialDone) {
				StartCoroutine(StartTutorial());
			}
			else {
				Application.LoadLevel(GetLevel(MainMenu).UnitySceneName);
			}
		}

		/// <summary>
		/// Each yield waits one frame, so leaving the game, stopping Photon and switching to
		/// offline mode happen on separate frames before the tutorial scene loads.
		/// </summary>
		private System.Collections.IEnumerator StartTutorial() {
			ServiceLocator.Photon.LeaveGame();
			yield return null;
			ServiceLocator.Photon.Stop();
			yield return null;
			PhotonNetwork.offlineMode = true;
			Application.LoadLevel(GetLevel(TutorialLevel).UnitySceneName);
		}
	}
}
