// Stand-in for UnityEngine.SocialPlatforms and Social: a local user authenticates; achievement progress is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Authentication here cannot fail and runs the callback before returning, whereas on a
            // real platform such as Game Center it can fail and reports back later.
            authenticated = true;
            Debug.Log("Social: local user " + Environment.UserName + " authenticated");
            if (callback != null) callback(true);
        }
    }

    internal class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; internal set; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser { get { return user; } }

        // Progress only grows, as on the platforms: a lower report keeps the higher value.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && achievementID != null;
            if (ok)
            {
                Achievement a;
                if (!achievements.TryGetValue(achievementID, out a)) achievements[achievementID] = a = new Achievement { id = achievementID };
                a.percentCompleted = Math.Min(100, Math.Max(a.percentCompleted, progress));
                a.lastReportedDate = DateTime.Now;
            }
            Debug.Log("Social: progress " + achievementID + " " + progress + (ok ? "" : " refused (not authenticated)"));
            if (callback != null) callback(ok);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] result = user.authenticated ? achievements.Values.Select(a => (IAchievement)new Achievement { id = a.id, percentCompleted = a.percentCompleted, lastReportedDate = a.lastReportedDate }).ToArray() : new IAchievement[0];
            if (callback != null) callback(result);
        }

        public static IAchievement CreateAchievement() { return new Achievement(); }

        /// <summary>
        /// Only logs a line, whereas on a platform such as Game Center Unity opens the platform's
        /// own achievements screen.
        /// </summary>
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }
    }
}
