// Stand-in for the Google Play Games plug-in (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): a plain sign-in of the account GOOGLE_PLAY_ACCOUNT names, saved games as files in GOOGLE_PLAY_DIR.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The Google Play Games social platform. Sign-in succeeds for the account GOOGLE_PLAY_ACCOUNT names (id:name) and
    /// fails when none is named. Reported achievements and scores are printed as "google: ..." lines; the achievements
    /// and leaderboard screens print one line.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesClientConfiguration configuration;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        internal PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>The platform made by InitializeInstance or Activate.</summary>
        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        /// <summary>Makes the platform with this configuration.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this platform the one behind UnityEngine.Social, and returns it.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
                instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
            Social.Active = instance;
            return instance;
        }

        /// <summary>Adds steps to an incremental achievement.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Report("achievement " + achievementID + " +" + steps, callback);
        }

        /// <summary>Signs the player out.</summary>
        public void SignOut()
        {
            user.SignOut();
        }

        /// <summary>
        /// The saved games (cloud save) client of the signed-in account; null when signed out or not enabled. The cloud is
        /// the folder GOOGLE_PLAY_DIR (google-play under the temp folder by default), outside the phone's data, so that
        /// another install signed in to the same account finds them.
        /// </summary>
        public ISavedGameClient SavedGame
        {
            get
            {
                if (!configuration.savedGames || !user.authenticated)
                    return null;
                string cloud = Environment.GetEnvironmentVariable("GOOGLE_PLAY_DIR");
                if (string.IsNullOrEmpty(cloud))
                    cloud = Path.Combine(Path.GetTempPath(), "google-play");
                return new SavedGameClient(Path.Combine(cloud, user.id));
            }
        }

        ILocalUser ISocialPlatform.localUser
        {
            get { return user; }
        }

        void ISocialPlatform.ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("achievement " + achievementID + " " + progress + "%", callback);
        }

        void ISocialPlatform.ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + score + " to " + board, callback);
        }

        void ISocialPlatform.ShowAchievementsUI()
        {
            Console.WriteLine("google: achievements screen");
        }

        void ISocialPlatform.ShowLeaderboardUI()
        {
            Console.WriteLine("google: leaderboards screen");
        }

        // As the service: a report needs a signed-in player, or it fails.
        private void Report(string what, Action<bool> callback)
        {
            if (user.authenticated)
                Console.WriteLine("google: " + what);
            callback(user.authenticated);
        }
    }

    /// <summary>The player: signed in by Authenticate as the account GOOGLE_PLAY_ACCOUNT names.</summary>
    internal class PlayGamesLocalUser : ILocalUser
    {
        public string id { get; private set; } = string.Empty;
        public string userName { get; private set; } = string.Empty;
        public Texture2D image { get; private set; }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated)
            {
                string account = Environment.GetEnvironmentVariable("GOOGLE_PLAY_ACCOUNT");
                if (string.IsNullOrEmpty(account))
                {
                    Console.WriteLine("google: sign-in failed, no account (GOOGLE_PLAY_ACCOUNT)");
                }
                else
                {
                    string[] parts = account.Split(':', 2);
                    id = parts[0];
                    userName = parts.Length > 1 ? parts[1] : parts[0];
                    image = new Texture2D("GooglePlay " + id, 96, 96);
                    authenticated = true;
                    Console.WriteLine("google: signed in as " + userName + " (" + id + ")");
                }
            }
            callback(authenticated);
        }

        internal void SignOut()
        {
            id = userName = string.Empty;
            image = null;
            authenticated = false;
            Console.WriteLine("google: signed out");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Where saved game data may come from.</summary>
    public enum DataSource
    {
        ReadCacheOrNetwork = 0
    }

    /// <summary>The platform's settings.</summary>
    public struct PlayGamesClientConfiguration
    {
        internal bool savedGames;

        /// <summary>Builds a configuration.</summary>
        public class Builder
        {
            private bool savedGames;

            public Builder()
            {
            }

            /// <summary>Turns saved games on.</summary>
            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { savedGames = savedGames };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>How two conflicting versions of a saved game are resolved.</summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime = 0
    }

    /// <summary>The outcome of a saved game request.</summary>
    public enum SavedGameRequestStatus
    {
        Success = 1
    }

    /// <summary>An opened saved game.</summary>
    public interface ISavedGameMetadata
    {
    }

    /// <summary>Opens, reads and writes saved games.</summary>
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>
    /// The saved games of one account: each one is a file named as the game in the account's folder
    /// (GOOGLE_PLAY_DIR/ID/NAME). There is a single copy, so there is never a conflict to resolve.
    /// </summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private readonly string folder;

        internal SavedGameClient(string folder)
        {
            this.folder = folder;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, new SavedGameMetadata(Path.Combine(folder, filename)));
        }

        // A game never written reads as no bytes, as the service gives for a new save.
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = ((SavedGameMetadata)metadata).path;
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(((SavedGameMetadata)metadata).path, updatedBinaryData);
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        internal readonly string path;

        internal SavedGameMetadata(string path)
        {
            this.path = path;
        }
    }

    /// <summary>Changes to a saved game's metadata (description, played time). The stand-in keeps only the data.</summary>
    public struct SavedGameMetadataUpdate
    {
        /// <summary>Builds an update.</summary>
        public struct Builder
        {
            public Builder WithUpdatedDescription(string description)
            {
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }
}
