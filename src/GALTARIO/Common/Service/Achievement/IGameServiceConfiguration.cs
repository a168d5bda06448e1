/*
 * Interface supplying a list of MyAchievement entries plus two string-to-string id maps, one for
 * achievements and one for leaderboards.
 */
using System.Collections.Generic;

namespace GALTARIO.Common.Service.Achievement
{
    public interface IGameServiceConfiguration 
	{
		List<MyAchievement> getConfiguredAchievements ();
        Dictionary<string, string> getAchievementIdMap();
        Dictionary<string, string> getLeaderboardIdMap();
    }
}
