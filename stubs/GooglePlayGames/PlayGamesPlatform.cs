// Stand-in for Google Play Games services (GooglePlayGames): a plain local sign-in; reports are kept in memory and logged.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        NotAuthenticated,
        Success,
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public SignInStatus status = SignInStatus.NotAuthenticated;

        /// <summary>
        /// A fixed name and id, whoever plays; the real local user gives the signed-in account's.
        /// </summary>
        public string userName { get { return "Player"; } }
        public string id { get { return "local"; } }
        public bool authenticated { get { return status == SignInStatus.Success; } }
        public bool underage { get { return false; } }

        /// <summary>
        /// Sign-in always succeeds at once, and the callback runs before this returns; the real
        /// sign-in can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            status = SignInStatus.Success;
            Debug.Log("Play Games: signed in as " + userName);
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly List<Achievement> achievements = new List<Achievement>();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        /// <summary>
        /// Null until Activate runs here; the real getter creates the platform on first use.
        /// </summary>
        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        // Each activation starts a fresh session (nobody signed in, nothing reported) and makes it Social.Active.
        public static PlayGamesPlatform Activate()
        {
            instance = new PlayGamesPlatform();
            Social.Active = instance;
            Debug.Log("Play Games activated");
            return instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                Achievement a = achievements.Find(x => x.id == achievementID);
                if (a == null)
                {
                    achievements.Add(new Achievement(achievementID, progress));
                }
                else
                {
                    a.percentCompleted = Math.Max(a.percentCompleted, progress);
                }
            }
            Debug.Log("Play Games: achievement " + achievementID + " " + progress + "%" + (user.authenticated ? "" : " not reported, not signed in"));
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                // Keeps the last score posted for each board, even a lower one; real leaderboards
                // keep the best.
                scores[board] = score;
            }
            Debug.Log("Play Games: score " + score + " on " + board + (user.authenticated ? "" : " not posted, not signed in"));
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        // No achievements are configured in this stand-in.
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            if (callback != null)
            {
                callback(new IAchievementDescription[0]);
            }
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null)
            {
                callback(achievements.ToArray());
            }
        }

        public void ShowAchievementsUI()
        {
            List<string> lines = new List<string>();
            foreach (Achievement a in achievements)
            {
                lines.Add(a.id + " " + a.percentCompleted + "%");
            }
            Debug.Log("Play Games achievements: " + (lines.Count == 0 ? "none reported" : string.Join(", ", lines)));
        }
    }
}
