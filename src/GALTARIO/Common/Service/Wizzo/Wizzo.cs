namespace GALTARIO.Common.Service.Wizzo {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SocialPlatforms;
	using GALTARIO.Common.Service.Achievement;
	using GALTARIO.Util;

	/// <summary>
	/// The rewards partner's service: events go to the proxy of the platform (Android, iOS, or the
	/// logging test proxy elsewhere), and each achievement the achievement client completes is
	/// reported once as ACHIEVEMENT_COMPLETE. Nothing is sent while the service is stopped.
	/// </summary>
	public class Wizzo : AbstractService, IWizzo {
		private static Logger logger = LogManager.GetCurrentClassLogger();

		private readonly IAchievementService _achievements;
		private readonly HashSet<string> _completed = new HashSet<string>();
		private WappierProxy _proxy;

		public Wizzo(IAchievementService achievementService) {
			_achievements = achievementService;
		}

		public override void Initialize() {
			base.Initialize();
			if (Application.platform == RuntimePlatform.Android) {
				_proxy = new WappierAndroidProxy();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				_proxy = new WappierIosProxy();
			} else {
				_proxy = new WappierTestProxy();
			}
			logger.Log("Initialize proxy={0}", _proxy.GetType().Name);

			// The achievement client exists once its service runs.
			AbstractService service = _achievements as AbstractService;
			if (service != null) {
				service.RegisterRunStateListener(OnAchievementsRunning);
			}
		}

		public void Track(WappierAction action) {
			if (_running) {
				_proxy.Track(action);
			}
		}

		public void TrackPurchase(float revenue, string currencyCode, string receiptNumber) {
			if (_running) {
				_proxy.TrackPurchase(revenue, currencyCode, receiptNumber);
			}
		}

		private void OnAchievementsRunning(bool running) {
			AchievementService service = _achievements as AchievementService;
			AchievementClient client = running && service != null ? service.GetAchievementClient() : null;
			if (client != null) {
				client.OnUnlock -= OnAchievementReport;
				client.OnUnlock += OnAchievementReport;
				client.OnProgressSuccess -= OnAchievementReport;
				client.OnProgressSuccess += OnAchievementReport;
			}
		}

		private void OnAchievementReport(string id) {
			IAchievement achievement = _achievements.GetAchievement(id);
			if (achievement != null && achievement.completed && _completed.Add(id)) {
				Track(WappierAction.ACHIEVEMENT_COMPLETE);
			}
		}
	}
}
