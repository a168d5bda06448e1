/*
 * Keeps the game's configured achievements in a map keyed by id, creates a Google Play facade and
 * signs in. Handlers are attached and the achievement client is started only inside the sign-in
 * callback. Until a client is set, every game call does nothing and the getters return null. When
 * the client reports loaded achievements, the matching configured entries are updated from them.
 * Initialize must run before any other call.
 */
using System.Collections.Generic;
using GALTARIO.Util;
using System.Xml.Serialization;
using UnityEngine.SocialPlatforms;
using System;
using GALTARIO.Common.Service.TG;

namespace GALTARIO.Common.Service.Achievement {
	//! Achievement Service (GooglePlay backend)
	public class AchievementService : AbstractService, IAchievementService {

		// IGameServiceConfiguration will be implemented individually per game
		private readonly IGameServiceConfiguration config;

		private IServiceFacade serviceFacade;
		private AchievementClient achievementClient;
		/// <summary>
		/// Filled once by initConfiguration; a later entry with the same id replaces an earlier
		/// one.
		/// </summary>
		private readonly Dictionary<string, MyAchievement> achievementMap = new Dictionary<string, MyAchievement>();

		public AchievementService(IGameServiceConfiguration config) {
			this.config = config;
		}

		private static ServiceCallbackError achievementServiceErrorHandler;
		private static ServiceCallback achievementServiceReadyHandler;
		private static ServiceCallbackError achievementLoadErrorHandler;

		private static Logger logger = LogManager.GetCurrentClassLogger();

		// ---------------------------------------
		// Properties
		// ---------------------------------------

		public IServiceFacade ServiceFacade {
			get { return serviceFacade; }
		}

		// ---------------------------------------
		// Lifecycle methods
		// ---------------------------------------

		public override void Initialize() {
			base.Initialize();

			// The map is built before the facade exists, so it is already filled when the load
			// callback reaches updateConfiguration.
			initConfiguration(config.getConfiguredAchievements());
			logger.Log("Initialize service achievements={0}", achievementMap.Count);

			// hard coded to GooglePlay
			serviceFacade = new GooglePlayService(
				config.getAchievementIdMap(), config.getLeaderboardIdMap()
			);
			// Cleared so game calls stay no-ops until the sign-in callback or GetAchievementClient
			// supplies a client.
			achievementClient = null;
			if (serviceFacade != null) {
				startService();
			}
		}

		// ---------------------------------------
		// Client's API
		// ---------------------------------------

		public AchievementClient GetAchievementClient() {
			// Takes the client from the facade when the sign-in callback has not set it, as can
			// happen when startService skipped SignIn because the facade was already connected. A
			// client taken here gets no handlers and is not started.
			if (achievementClient == null && serviceFacade != null && serviceFacade.Achievements != null) {
				achievementClient = serviceFacade.Achievements;
			}
			logger.Log("GetAchievementClient {0}", achievementClient);
			return achievementClient;
		}

		public void ShowUI() {
			if (achievementClient != null) {
				achievementClient.ShowUI();
			}
		}

		public void SetProgress(string id, double progress) {
			if (achievementClient != null) {
				// Ids missing from the configured map are dropped silently, so progress only
				// reaches achievements the game declared.
				MyAchievement ach = getMyAchievement(id);
				if (ach != null) {
					achievementClient.SetProgress(id, progress);
				}
			}
		}

		public void Increment(string id, int amount) {
			if (achievementClient != null) {
				MyAchievement ach = getMyAchievement(id);
				if (ach != null) {
					achievementClient.Increment(id, amount);
				}
			}
		}

		public void Reveal(string id) {
			if (achievementClient != null) {
				// Unlike SetProgress and Increment, no configured-map check is made here.
				achievementClient.Reveal(id);
			}			
		}
		public void Unlock(string id) {
			if (achievementClient != null) {
				achievementClient.Unlock(id);
			}			
		}
		public List<IAchievement> GetAchievements() {
			if (achievementClient != null) {
				return achievementClient.GetAchievements();
			}
			// Returns null rather than an empty list while the client is not ready, so callers
			// must check.
			return null;
		}

		public IAchievement GetAchievement(string id) {
			if (achievementClient != null) {
				return achievementClient.GetAchievement(id);
			}
			return null;
		}

		// ---------------------------------------
		// Utility methods
		// ---------------------------------------

		private MyAchievement getMyAchievement(string internalId) {
			MyAchievement ret;
			if (achievementMap.TryGetValue(internalId, out ret)) {
				return ret;
			}
			return null;
		}			

		private void initConfiguration(List<MyAchievement> configuredAchievements) {
			// An empty list leaves the map empty, so every later SetProgress and Increment is
			// dropped.
			foreach (MyAchievement achievement in configuredAchievements) {
				string id = achievement.id;
				achievementMap[id] = achievement;
			}
		}
		private void updateConfiguration(List<IAchievement> achievements) {
			logger.Log("updateConfiguration");
			for (int i = 0; i < achievements.Count; i++) {
				IAchievement achievement = achievements[i];
				MyAchievement myAchievement;
				// Service achievements with no configured entry are skipped; e.g. if the service
				// returns ids a and b and only a is configured, only a's entry is updated.
				if (achievementMap.TryGetValue(achievement.id, out myAchievement)) {
					myAchievement.update(achievement);
				}	
			}
		}

		private void startService() {
			logger.Log("startService");
			ServiceCallback authCallback = delegate {
				// Handlers are attached before Start below so the load result reaches
				// updateConfiguration.
				achievementClient = serviceFacade.Achievements;
				logger.Log("Signed in achievementClient={0}", achievementClient);

				achievementClient.onServiceReady = delegate {
					logger.Log("Achievements Ready");
				};
				achievementClient.onServiceError = delegate(string err) {
					logger.Log("Achievements ServiceError: " + err);
				};
				achievementClient.OnAchievementsLoad = delegate(List<IAchievement> ach) {
					logger.Log("Achievements OnAchievementsLoad: count=" + (ach == null ? "NULL" : ach.Count.ToString()));
					// A null or empty load leaves the configured entries unchanged.
					if (ach != null && ach.Count > 0) {
						updateConfiguration(ach);
					}
				};

				logger.Log("Start Achievements");
				achievementClient.Start();
			};
			// Set before SignIn is called below so the sign-in result reaches these delegates.
			serviceFacade.onProviderSignIn = authCallback;
			serviceFacade.onProviderSignInError = delegate(string err) {
				logger.Log("Signin Error: " + err);
			};

			// Achievements are started from the sign-in callback,
			// so sign in first if not yet connected
			if (!serviceFacade.IsConnected) {
				logger.Log("SignIn start");
				serviceFacade.SignIn();
			}
		}
	}

}
