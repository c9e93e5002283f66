// Stand-in for the engine's UnityEngine.SocialPlatforms interfaces (IUserProfile, ILocalUser, ISocialPlatform).
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>A player of a social platform.</summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>The player signed in on this device.</summary>
    public interface ILocalUser : IUserProfile
    {
        /// <summary>Signs the player in; callback gets whether it worked.</summary>
        void Authenticate(Action<bool> callback);

        bool authenticated { get; }
    }

    /// <summary>A social platform implementation, such as Google Play Games; UnityEngine.Social passes its calls here.</summary>
    public interface ISocialPlatform
    {
        internal ILocalUser localUser { get; }

        internal void ReportProgress(string achievementID, double progress, Action<bool> callback);

        internal void ReportScore(long score, string board, Action<bool> callback);

        internal void ShowAchievementsUI();

        internal void ShowLeaderboardUI();
    }
}
