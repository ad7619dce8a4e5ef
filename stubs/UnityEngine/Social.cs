// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms and .Impl). The default platform
// is a plain local one with no service behind it: its user never signs in and every report fails.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        // Setting null puts the default local platform back.
        public static ISocialPlatform Active
        {
            get { if (active == null) active = new Local(); return active; }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        string unachievedDescription { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public void ShowAchievementsUI() { Debug.Log("Social: no platform to show achievements"); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        /// <summary>
        /// Unity's own Local platform marks its user as signed in once Authenticate is called. Here
        /// the user stays signed out.
        /// </summary>
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }

        // No service behind it: sign-in fails.
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }

        public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
    }
}
