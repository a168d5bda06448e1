using System.Collections.Generic;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Game.Service;

namespace GALTARIO.Game.Identities {
	/// <summary>
	/// This game's achievement service configuration: every achievement of GCAID, under the same
	/// id on the platform. The game has no leaderboard.
	/// </summary>
	public static class GameServiceConfig {
		public static IGameServiceConfiguration getConfiguration() {
			return new Configuration();
		}

		private class Configuration : IGameServiceConfiguration {
			public List<MyAchievement> getConfiguredAchievements() {
				List<MyAchievement> list = new List<MyAchievement>();
				foreach (GCA gca in GCAID.All) {
					list.Add(new MyAchievement(gca.id, false, gca.maxAmount));
				}
				return list;
			}

			public Dictionary<string, string> getAchievementIdMap() {
				Dictionary<string, string> map = new Dictionary<string, string>();
				foreach (GCA gca in GCAID.All) {
					map[gca.id] = gca.id;
				}
				return map;
			}

			public Dictionary<string, string> getLeaderboardIdMap() {
				return new Dictionary<string, string>();
			}
		}
	}
}
