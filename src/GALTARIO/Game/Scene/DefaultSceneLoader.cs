/*
 * Boots the game's shared services when a scene loads, through the instantiateComponents override
 * of the base loader. Most Init steps check their ServiceLocator slot and create, register and
 * start a service only while the slot is empty, so services started by an earlier scene are
 * reused. Protected flags let subclasses switch off analytics, Wizzo, ads, recording, Facebook and
 * achievements before the steps run. Localization and gamepad input are configured from the two
 * serialized text assets, and fog is set from the saved graphics quality as the last step.
 */
using UnityEngine;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Service.Ads;
using GALTARIO.Common.Service.Store;
using GALTARIO.Common.Service.Http;
using GALTARIO.Common.Service.Analytics;
using GALTARIO.Common.Service.Wizzo;
using GALTARIO.Common.Service;
using GALTARIO.Common.Service.Record;
using GALTARIO.Game.Service.Persistence;
using GALTARIO.Game.Model;
using GALTARIO.Game.Identities;
using GALTARIO.Common.Controller;
using System.Collections.Generic;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Game.Service;
using GALTARIO.Common.Service.Facebook;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.InputSystem;

namespace GALTARIO.Game.Scene
{
	/// <summary>
	/// Base instantiation loader that inherits from AbstractSceneLoader. All other component need to instantiate something to inherit from it.
	/// </summary>
	public class DefaultSceneLoader : AbstractSceneLoader {

		/// <summary>
		/// Its bytes are handed whole to Localization through FullLangTableLoader.
		/// </summary>
		[SerializeField]
		private TextAsset LocalizationTable;

		/// <summary>
		/// JSON keymap parsed in InitInput, which reads its text directly, so it must be assigned
		/// in the Inspector.
		/// </summary>
		[SerializeField]
		private TextAsset JoystickKeymap;

		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool Analytics = true;
		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool useWizzo = true;
		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool allowAds = true;
		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool allowRecording = true;

		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool allowFacebook = true;

		/// <summary>
		/// Enables or disables the feature.
		/// </summary>
		protected bool allowAchievements = true;

		/// <summary>
		/// Starts all required components in order.
		/// </summary>
		protected override void instantiateComponents() {
			// Persistence comes before the steps that read Storage (language, replay flag, look
			// sensitivity, graphics quality), and achievements come before Wizzo, which receives
			// the registered achievement service.
			initDebugComponents();
			startObjectPooling();
			InitPersistence();
			InitLocalization();
			InitPhoton();

			InitHttp();
			InitStore();
			InitAnalytics();
			InitAchievements();
			InitWizzo(ServiceLocator.Achievements);
			InitAds();
			InitRecording();
			InitFacebook();

			InitInput();

			ApplySceneSpecificSettings();
		}

		private void InitRecording() {
			if(!allowRecording) {
				// With recording disabled, the saved replay flag is forced off as well, so it
				// reads false even if it was on before.
				Storage.LocalSettings.GetInfo().RecordReplayEnabled = false;
				return;
			}

			if(ServiceLocator.Record == null) {
				RecordManager recordManager = new RecordManager();
				XDebug.Log("Service {0} created", recordManager.GetType().Name);
				ServiceLocator.Record = recordManager;
				recordManager.Init();
			}
		}

		private void InitLocalization() {
			Localization.loadFunction = FullLangTableLoader;
			string lang = Storage.GameFlags.GetInfo().Language;
			Localization.language = lang;
		}

		private void InitFacebook() {
			// Unlike the other services, this one is created and started on every call, without
			// checking an existing ServiceLocator entry.
			if(allowFacebook) {
				FacebookService facebookService = new FacebookService();
				XDebug.Log("Service {0} created", facebookService.GetType().Name);
				ServiceLocator.Facebook = facebookService;
				facebookService.Start();
			}
		}

		private void InitAds()
		{
			if(!allowAds) {
				return;
			}

			if(ServiceLocator.Ads == null)
			{
				AdsManager nativeAd = new AdsManager();
				XDebug.Log("Service {0} created", nativeAd.GetType().Name);
				ServiceLocator.Ads = nativeAd;
					nativeAd.InitializeAd();
				ServiceLocator.Fyber = new UnityAdsFyber();
			}
		}

		private void InitHttp()
		{
			if (ServiceLocator.HTTP == null) {
				var httpService = new HttpService ();
				ServiceLocator.HTTP = httpService;
				httpService.Start();
			}
		}

		private void InitAnalytics()
		{
			if(!Analytics) {
				return;
			}

			if (ServiceLocator.Analytics == null) {
				var analytics = new AnalyticsService ();
				XDebug.Log("Service {0} created", analytics.GetType().Name);
				ServiceLocator.Analytics = analytics;
				analytics.Start();
			}
		}

		private void InitAchievements()
		{
			if(!allowAchievements) {
				return;
			}

			if (ServiceLocator.Achievements == null) {
				var achievements = new AchievementService(GameServiceConfig.getConfiguration());
				XDebug.Log("Service {0} created", achievements.GetType().Name);
				ServiceLocator.Achievements = achievements;
				achievements.Start();
			}
		}

		private void InitWizzo(IAchievementService achievementService) {

			if(!useWizzo) {
				return;
			}

			if (ServiceLocator.Wizzo == null) {
				var wizzo = new Wizzo (achievementService);
				XDebug.Log("Service {0} created", wizzo.GetType().Name);
				ServiceLocator.Wizzo = wizzo;
				wizzo.Start();
			}
		}

		private void InitPhoton() {
			if(ServiceLocator.Photon == null) {
				// Message setup runs only together with creating the service, so it happens once
				// per registered Photon service.
				ServiceLocator.Photon = IPhotonService.CreateService();
				PhotonMessages.Initialize();
			}
		}

		private void InitPersistence()
		{
			if (ServiceLocator.Persistence == null) {
				var persistence = new Persistence ();
				ServiceLocator.Persistence = persistence;
				// On every run-state change the saved game is reloaded into Storage; the running
				// value itself is ignored. Starting it here loads the save before InitLocalization
				// reads the language.
				persistence.RegisterRunStateListener((running) => Storage.LoadGame());
				persistence.Start();
			}
		}

		private void InitStore()
		{
			if (ServiceLocator.Store == null) {
				// A store is registered and started only when createStore returns one.
				var store = createStore ();
				if(store != null)
				{
					ServiceLocator.Store = store;
					ServiceLocator.Store.Start();
				}
			}
		}

		private void ApplySceneSpecificSettings()
		{
			float sceneQuality = Storage.LocalSettings.GraphicQuality;
			// Fog is on only when the saved quality is exactly 2; any other value, such as 1 or 3,
			// turns it off.
			RenderSettings.fog = sceneQuality == 2 ? true : false;
		}

		private OpenIABStore createStore() {
			return new GooglePlayStore ();
		}

		private void startObjectPooling()
		{

		}

		private void initDebugComponents()
		{

		}

		private void InitInput() {
			string json = JoystickKeymap.text;
			Dictionary<string, KeyMap> mapping = KeyMap.JsonToKeyConfiguration(json);
			GALTARIOInput.Initialize(mapping, InputMethod.COMPOSITE);
			// Joystick 0 gets a fixed 0.2 dead zone, while sensitivity is copied from the saved
			// look setting each time this loader runs.
			GALTARIOInput.GetJoystick(0).DeadZone = 0.2f;
			GALTARIOInput.GetJoystick(0).Sensitivity = Storage.LocalSettings.LookSensitivity;
			gameObject.AddComponent<InputProviderGALTARIO>();
			gameObject.AddComponent<GamepadSync>();
		}

		/// <summary>
		/// The lang argument is ignored: every language gets the same full table, or null when no
		/// asset is assigned.
		/// </summary>
		private byte[] FullLangTableLoader(string lang) {
			if(LocalizationTable != null) {
				return LocalizationTable.bytes;
			}
			return null;
		}
	}
}
