// Stand-in for UnityEngine.SocialPlatforms and Social: a local user authenticates; achievement progress and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        bool hidden { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
    }

    internal class LocalUser : ILocalUser
    {
        public string userName { get { return Environment.UserName; } }
        public string id { get { return "local"; } }
        public bool isFriend { get { return false; } }
        public bool authenticated { get; private set; }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Social: local user " + userName + " authenticated");
            if (callback != null) callback(true);
        }
    }

    internal class Achievement : IAchievement, IAchievementDescription
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; internal set; }
        public string title { get { return id; } }

        public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
    }

    internal class Score : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; internal set; }
        public string userID { get { return Social.localUser.id; } }
        public int rank { get { return 1; } }

        public void ReportScore(Action<bool> callback) { Social.ReportScore(value, leaderboardID, callback); }
    }

    internal class Leaderboard : ILeaderboard
    {
        public bool loading { get { return false; } }
        public string id { get; set; }
        public IScore localUserScore { get; private set; }
        public IScore[] scores { get; private set; } = new IScore[0];

        public void LoadScores(Action<bool> callback)
        {
            Social.LoadScores(id, s => { scores = s; localUserScore = s.FirstOrDefault(); if (callback != null) callback(true); });
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        private static readonly Dictionary<string, Score> bestScores = new Dictionary<string, Score>();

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

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            if (callback != null) callback(achievements.Values.Select(a => (IAchievementDescription)new Achievement { id = a.id }).ToArray());
        }

        public static IAchievement CreateAchievement() { return new Achievement(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && board != null;
            if (ok)
            {
                Score s;
                if (!bestScores.TryGetValue(board, out s) || s.value < score) bestScores[board] = new Score { leaderboardID = board, value = score, date = DateTime.Now };
            }
            Debug.Log("Social: score " + score + " on " + board + (ok ? "" : " refused (not authenticated)"));
            if (callback != null) callback(ok);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Score s;
            IScore[] result = user.authenticated && leaderboardID != null && bestScores.TryGetValue(leaderboardID, out s) ? new IScore[] { s } : new IScore[0];
            if (callback != null) callback(result);
        }

        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI"); }
    }
}
