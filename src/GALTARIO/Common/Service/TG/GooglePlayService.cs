using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Game.Service;

namespace GALTARIO.Common.Service.TG
{
    /// <summary>
    /// Google Play Games through Unity's Social API: the local user signs in, and the achievement
    /// client is there once signed in.
    /// </summary>
    public class GooglePlayService : IServiceFacade
    {
        private readonly GooglePlayAchievementClient achievements;

        /// <summary>
        /// The maps give the platform's id for each game id. No leaderboard is used, so that map is
        /// not kept.
        /// </summary>
        public GooglePlayService(Dictionary<string, string> achievementIdMap, Dictionary<string, string> leaderboardIdMap)
        {
            achievements = new GooglePlayAchievementClient(achievementIdMap);
        }

        public AchievementClient Achievements
        {
            get { return IsConnected ? achievements : null; }
        }

        public GALTARIO.Common.Service.ServiceCallback onProviderSignIn { get; set; }

        public ServiceCallbackError onProviderSignInError { get; set; }

        public bool IsConnected
        {
            get { return Social.localUser.authenticated; }
        }

        public void SignIn()
        {
            Social.localUser.Authenticate(success => {
                if (success)
                {
                    if (onProviderSignIn != null) onProviderSignIn();
                }
                else if (onProviderSignInError != null)
                {
                    onProviderSignInError("Google Play sign-in failed");
                }
            });
        }
    }

    /// <summary>
    /// The signed-in user's achievements under the game's ids. As on Google Play, progress is a
    /// percentage: 0 reveals an achievement and 100 unlocks it. Social keeps no step counts, so an
    /// increment is turned into a percentage of the steps the platform sets up for it, this
    /// game's GCAID maxAmount.
    /// </summary>
    internal class GooglePlayAchievementClient : AchievementClient
    {
        private readonly Dictionary<string, string> idMap;
        private readonly Dictionary<string, IAchievement> achievements = new Dictionary<string, IAchievement>();

        public GooglePlayAchievementClient(Dictionary<string, string> idMap)
        {
            this.idMap = idMap ?? new Dictionary<string, string>();
        }

        public override void Start()
        {
            Social.LoadAchievements(loaded => {
                foreach (IAchievement achievement in loaded)
                {
                    achievement.id = GameId(achievement.id);
                    achievements[achievement.id] = achievement;
                }
                if (onServiceReady != null) onServiceReady();
                if (OnAchievementsLoad != null) OnAchievementsLoad(GetAchievements());
            });
        }

        public override List<IAchievement> GetAchievements()
        {
            return new List<IAchievement>(achievements.Values);
        }

        public override IAchievement GetAchievement(string id)
        {
            IAchievement achievement;
            achievements.TryGetValue(id, out achievement);
            return achievement;
        }

        public override void SetProgress(string id, double progress)
        {
            Report(id, progress, OnProgressSuccess);
        }

        /// <summary>
        /// Counted in whole steps, so the last step gives exactly 100.
        /// </summary>
        public override void Increment(string id, int amount)
        {
            GCA config = Array.Find(GCAID.All, gca => gca.id == id);
            int total = config != null && config.maxAmount > 0 ? config.maxAmount : 100;
            IAchievement achievement = GetAchievement(id);
            int steps = achievement == null ? 0 : (int)Math.Round(achievement.percentCompleted * total / 100);
            Report(id, Math.Min(steps + amount, total) * 100.0 / total, OnProgressSuccess);
        }

        public override void Reveal(string id)
        {
            Report(id, 0, OnReveal);
        }

        public override void Unlock(string id)
        {
            Report(id, 100, OnUnlock);
        }

        public override void ShowUI()
        {
            Social.ShowAchievementsUI();
        }

        /// <summary>
        /// The platform keeps the highest progress reported; the local copy follows it.
        /// </summary>
        private void Report(string id, double progress, AchievementCallback onSuccess)
        {
            Social.ReportProgress(PlatformId(id), progress, success => {
                if (!success)
                {
                    if (OnProgressError != null) OnProgressError(id);
                    return;
                }
                IAchievement achievement = GetAchievement(id);
                if (achievement == null)
                {
                    achievement = Social.CreateAchievement();
                    achievement.id = id;
                    achievements[id] = achievement;
                }
                achievement.percentCompleted = Math.Max(achievement.percentCompleted, Math.Min(100, progress));
                if (onSuccess != null) onSuccess(id);
            });
        }

        private string PlatformId(string id)
        {
            string platformId;
            return idMap.TryGetValue(id, out platformId) ? platformId : id;
        }

        private string GameId(string platformId)
        {
            foreach (KeyValuePair<string, string> pair in idMap)
            {
                if (pair.Value == platformId) return pair.Key;
            }
            return platformId;
        }
    }
}
