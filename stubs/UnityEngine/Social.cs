// Stand-in for the engine's social API (Social, UnityEngine.SocialPlatforms): a sign-in and
// leaderboard service that signs in on request, and logs each score, progress and board shown.
// Not the engine's code.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in here always succeeds and calls back before returning, while the real
                // service can fail or answer later.
                authenticated = true;
                Debug.Log("Social: signed in");
                callback(true);
            }
        }

        static LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " reported to " + board);
            callback(user.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: achievement " + achievementID + " at " + progress);
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard shown"); }

        public static void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); }

        internal static void Reset() { user = new LocalUser(); }
    }
}
