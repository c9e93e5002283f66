/*
 * Connects the game to the Play Games service: it signs the player in at startup, backs stats up
 * to one cloud save slot and restores them, and reports leaderboard scores and achievements. The
 * three cloud entry points set flags and open the same slot, and SyncDataCloudOpened reads those
 * flags when the open completes to either commit local data or read the cloud copy.
 * SyncDataCloudDataRead parses the pipe-separated record and merges it into PlayerPrefs by keeping
 * the higher value or forcing the cloud value. It can then push the merged stats to leaderboards
 * and achievements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MyGooglePlay : MonoBehaviour
{
    /// <summary>
    /// Field order of the saved record: each member's value is its position between the '|'
    /// separators, and the member count sizes the arrays for both writing and reading, so
    /// renumbering members would misread existing saves.
    /// </summary>
    private enum SavedDataSlots { PlayerExpLevel = 0, MaxSpeed = 1, MaxDistance = 2, TotalDistance = 3, PlayedTime = 4, SecondsOver100 = 5, TutorialDone = 6, LapsCompleted = 7, UnlimitedSpeeds = 8, MultiplayerPoints = 9, MultiplayerWon = 10, MultiplayerPlayed = 11};
    /// <summary>
    /// Shared between the entry points and the asynchronous callbacks, and read when a callback
    /// runs rather than when the request is made, so a later call changes what a still pending open
    /// does; dataForcedToOverrideDone reports that a forced restore has finished.
    /// </summary>
    private bool dataForcedToOverrideDone = false, syncToLeaderbAndAchiv = false, forceToOverrideData = false, saveDataToCloud = false;
    /// <summary>
    /// Signature of the event raised once an Authenticate call completes.
    /// </summary>
    public delegate void DelegateAuthenticate();
    //----------------- ACHIEVEMENTS -------------------------//
    string ACH_APPRENTICE = "ACHIEVEMENT_ID_APPRENTICE";
    /// <summary>
    /// These ids are passed to ReportProgress and IncrementAchievement below.
    /// </summary>
    string ACH_PROFESSIONAL = "ACHIEVEMENT_ID_PROFESSIONAL";
    string ACH_GOD = "ACHIEVEMENT_ID_GOD";
    string ACH_RACER_100 = "ACHIEVEMENT_ID_RACER_100";
    string ACH_RACER_1000 = "ACHIEVEMENT_ID_RACER_1000";
    string ACH_RACER_3000 = "ACHIEVEMENT_ID_RACER_3000";
    string ACH_RUNNER_50 = "ACHIEVEMENT_ID_RUNNER_50";
    string ACH_RUNNER_20 = "ACHIEVEMENT_ID_RUNNER_20";
    string ACH_RUNNER_10 = "ACHIEVEMENT_ID_RUNNER_10";
    string ACH_CAPSULE_SPEEDUP_2 = "ACHIEVEMENT_ID_CAPSULE_SPEEDUP_2";
    string ACH_CAPSULE_SPEEDUP_4 = "ACHIEVEMENT_ID_CAPSULE_SPEEDUP_4";
    string ACH_CAPSULE_SPEEDUP_6 = "ACHIEVEMENT_ID_CAPSULE_SPEEDUP_6";
    string ACH_UNLIMITED_SPEED = "ACHIEVEMENT_ID_UNLIMITED_SPEED";
    string ACH_GADGETS_COLLECTOR = "ACHIEVEMENT_ID_GADGETS_COLLECTOR";
    string ACH_MULTIPLAYER_1 = "ACHIEVEMENT_ID_MULTIPLAYER_1";
    string ACH_MULTIPLAYER_10 = "ACHIEVEMENT_ID_MULTIPLAYER_10";
    string ACH_MULTIPLAYER_1000_POINTS = "ACHIEVEMENT_ID_MULTIPLAYER_1000_POINTS";
    //---------------- LEADERBOARDS --------------------------//
    string LEAD_MAX_DISTANCE = "LEADERBOARD_ID_MAX_DISTANCE";
    /// <summary>
    /// These ids are passed to ReportScore by the leaderboard methods below.
    /// </summary>
    string LEAD_TOTAL_DISTANCE = "LEADERBOARD_ID_TOTAL_DISTANCE";
    string LEAD_MAX_SPEED = "LEADERBOARD_ID_MAX_SPEED";
    string LEAD_TIME_OVER_100KMH = "LEADERBOARD_ID_TIME_OVER_100KMH";
    string LEAD_MULTIPLAYER_TOTAL = "LEADERBOARD_ID_MULTIPLAYER_TOTAL";
    string LEAD_MULTIPLAYER_BEST = "LEADERBOARD_ID_MULTIPLAYER_BEST";
	//----------------------------------------------------------//
    public event DelegateAuthenticate AuthenticateCallBack;

    void Awake()
    {
        // Keeps this object across scene loads so pending sign-in and save callbacks still reach
        // it.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Saved games are enabled here because the cloud methods below go through the SavedGame
        // client.
        var config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        // The instance is configured before Activate makes it Social.Active; the casts to
        // PlayGamesPlatform elsewhere depend on that.
        PlayGamesPlatform.InitializeInstance(config);

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        //Sign in
        int loggedInCounter = PlayerPrefs.GetInt("GoogleLoggedInCounter", 0);
        // The counter records the last sign-in outcome: 0 never tried, 2 signed in before, 1 a
        // failure or a different account. Sign-in runs for 0, and for 2 only if not already
        // authenticated; with 1 it is skipped, so the player then signs in only through
        // Authenticate.
        if (loggedInCounter == 0 || (loggedInCounter == 2 && !Social.localUser.authenticated))
           Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    // Success is recorded before the account check, which may still change it to
                    // 1.
                    PlayerPrefs.SetInt("GoogleLoggedInCounter", 2);
                    string lastgoogleid = PlayerPrefs.GetString("GoogleLastID", string.Empty);

                    // Same account as before: merge cloud into local without reporting scores.
                    if (lastgoogleid == Social.localUser.id)
                    {                        
                        SyncDataCloud(false);
                    }
                    else if (lastgoogleid == string.Empty)
                    {
                        // First sign-in on this device: remember the account so a different one
                        // can be detected later, then merge.
                        PlayerPrefs.SetString("GoogleLastID", Social.localUser.id);
                        SyncDataCloud(false);
                    }
                    else
                    {
                        // A different account from the stored one: counter 1 stops automatic
                        // sign-in on later launches and the account is signed out, so its cloud
                        // data is not merged into this device's stats.
                        PlayerPrefs.SetInt("GoogleLoggedInCounter", 1);                        
                        ((PlayGamesPlatform)Social.Active).SignOut();
                    }
                }
                else
                {
                    ((PlayGamesPlatform)Social.Active).SignOut();
                    // A failed sign-in also sets 1, so the next launch does not try again on its
                    // own.
                    PlayerPrefs.SetInt("GoogleLoggedInCounter", 1);
                }

                // Flushed once here so the counter and the stored id persist, whichever branch
                // ran.
                PlayerPrefs.Flush();
            });
    }   

    public bool Authenticated
    {
        get { return Social.localUser.authenticated; }
    }

    public string UserId
    {
        get { return Social.localUser.id; }
    }

    public string UserName
    {
        get { return Social.localUser.userName; }
    }

    public Texture2D UserIcon
    {
        get { return Social.localUser.image; }
    }

    /// <summary>
    /// True once a forced restore has finished merging; SyncDataCloud and RestoreDataFromCloud
    /// clear it, so callers can poll it to learn the restore is done.
    /// </summary>
    public bool DataForcedToOverrideDone
    {
        get { return dataForcedToOverrideDone; }
    }    

    /// <summary>
    /// The counter is left as is, so with 2 stored the next launch signs in again.
    /// </summary>
    public void LogOff()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }    

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }    

    // Authenticates the user and returns the result to Unity        
    public void Authenticate()
    {
        // The event fires whether or not sign-in succeeded, so handlers check Authenticated
        // themselves; unlike Start, this neither updates the counter nor merges cloud data.
        Social.localUser.Authenticate((bool success) =>
        {
            if (AuthenticateCallBack != null)
                AuthenticateCallBack();
        });
    }

    // Interface between unity and sync data to cloud function
    public void SyncDataCloud(bool sendToLeaderboardAndAchivements)
    {
        // Merge mode: cloud values replace local ones only where higher, and the argument decides
        // whether the merged stats are then reported.
        syncToLeaderbAndAchiv = sendToLeaderboardAndAchivements;
        // Clearing the other flags makes the open below read rather than write, and keeps a
        // leftover forced restore from applying.
        this.saveDataToCloud = false;
        dataForcedToOverrideDone = false;
        forceToOverrideData = false;

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        // Each entry point opens this same slot with the same callback; only the flags set
        // beforehand differ.
        saveGame.OpenWithAutomaticConflictResolution("BackupData", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SyncDataCloudOpened);
    }

    public void RestoreDataFromCloud()
    {
        this.saveDataToCloud = false;
        dataForcedToOverrideDone = false;
        syncToLeaderbAndAchiv = false;
        // Forced mode: every cloud value replaces the local one even when lower, and no scores are
        // reported afterwards.
        forceToOverrideData = true;

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        saveGame.OpenWithAutomaticConflictResolution("BackupData", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SyncDataCloudOpened);
    }

    public void SaveDataToCloud()
    {
        // Only this flag is set, and the write branch reads no other flag.
        this.saveDataToCloud = true;

        ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;
        saveGame.OpenWithAutomaticConflictResolution("BackupData", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SyncDataCloudOpened);
    }

    public void SyncDataCloudOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // A failed open does nothing, and the caller is not told.
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient saveGame = PlayGamesPlatform.Instance.SavedGame;

            // if player decided to save data to cloud
            if (saveDataToCloud)
            {
                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // Played time comes from the stored PlayedTime seconds, e.g. 5400 gives 1 h 30
                // min; the UseLongestPlaytime strategy compares this value when two versions of
                // the slot conflict.
                builder = builder.WithUpdatedPlayedTime(TimeSpan.FromSeconds(PlayerPrefs.GetFloat("PlayedTime", 0)))
                    .WithUpdatedDescription("Saved game at " + DateTime.Now);

                SavedGameMetadataUpdate updatedMetadata = builder.Build();

                // The whole record from GetByteDataToSave replaces the slot's contents;
                // OnSavedGameWritten only logs the outcome.
                saveGame.CommitUpdate(game, updatedMetadata, GetByteDataToSave(), OnSavedGameWritten);
                // Cleared right away so the next open of the slot reads instead of writing.
                saveDataToCloud = false;
            }
            else
            {
                // Read data from cloud
                saveGame.ReadBinaryData(game, SyncDataCloudDataRead);
            }           
        }
    }

    /// <summary>
    /// Only logs the result; nothing is retried or reported back to the caller.
    /// </summary>
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("OnSavedGameWritten Success");
        }
        else
        {
            Debug.Log("OnSavedGameWritten NOT Success");
        }
    }

    public void SyncDataCloudDataRead(SavedGameRequestStatus status, byte[] data)
    {
        // On a failed read nothing is merged and the flags keep their values.
        if (status == SavedGameRequestStatus.Success)
        {
            // Handle processing the byte array data           
            string[] playerLoadData = new string[Enum.GetNames(typeof(SavedDataSlots)).Length];

            // A null payload counts as empty; Encoding.Default is also used by GetByteDataToSave,
            // so the text reads back as written.
            string DataSlots = data != null ? System.Text.Encoding.Default.GetString(data) : string.Empty;
            // Splitting an empty string yields one empty field, so an empty slot gives no values
            // and every stat below takes its default.
            string[] tempLoadDataSlots = DataSlots.Split(Convert.ToChar("|"));
            for (int i = 0; i < tempLoadDataSlots.Length; i++)
            {
                // Empty fields stay null, which the parses below turn into defaults, so a record
                // with fewer fields still loads.
                if (tempLoadDataSlots[i] != string.Empty)
                {
                    playerLoadData[i] = tempLoadDataSlots[i];
                }
            }

            // Written and parsed in the invariant culture, so a save reads back the same whatever the
            // device's decimal separator.
            float CloudMaxSpeed = playerLoadData[(int)SavedDataSlots.MaxSpeed] != null ? float.Parse(playerLoadData[(int)SavedDataSlots.MaxSpeed], CultureInfo.InvariantCulture) : 0;
            float CloudMaxDistance = playerLoadData[(int)SavedDataSlots.MaxDistance] != null ? float.Parse(playerLoadData[(int)SavedDataSlots.MaxDistance], CultureInfo.InvariantCulture) : 0;
            // Integers use the current culture on both sides, since GetByteDataToSave writes them
            // with plain ToString.
            int CloudPlayerExpLevel = playerLoadData[(int)SavedDataSlots.PlayerExpLevel] != null ? int.Parse(playerLoadData[(int)SavedDataSlots.PlayerExpLevel]) : 0;
            float CloudPlayedTime = playerLoadData[(int)SavedDataSlots.PlayedTime] != null ? float.Parse(playerLoadData[(int)SavedDataSlots.PlayedTime], CultureInfo.InvariantCulture) : 0;
            float CloudSecondsOver100Kmh = playerLoadData[(int)SavedDataSlots.SecondsOver100] != null ? float.Parse(playerLoadData[(int)SavedDataSlots.SecondsOver100], CultureInfo.InvariantCulture) : 0;
            float CloudTotalDistance = playerLoadData[(int)SavedDataSlots.TotalDistance] != null ? float.Parse(playerLoadData[(int)SavedDataSlots.TotalDistance], CultureInfo.InvariantCulture) : 0;
            int CloudTutorialDone = playerLoadData[(int)SavedDataSlots.TutorialDone] != null ? int.Parse(playerLoadData[(int)SavedDataSlots.TutorialDone]) : 0;
            // The two flag strings default to ten '0' characters, one per index checked by the
            // loops below.
            string CloudLapsCompleted = playerLoadData[(int)SavedDataSlots.LapsCompleted] != null ? playerLoadData[(int)SavedDataSlots.LapsCompleted] : "0000000000";
            string CloudUnlimitedSpeeds = playerLoadData[(int)SavedDataSlots.UnlimitedSpeeds] != null ? playerLoadData[(int)SavedDataSlots.UnlimitedSpeeds] : "0000000000";
            int CloudMultiplayerPoints = playerLoadData[(int)SavedDataSlots.MultiplayerPoints] != null ? int.Parse(playerLoadData[(int)SavedDataSlots.MultiplayerPoints]) : 0;
            int CloudMultiplayerWon = playerLoadData[(int)SavedDataSlots.MultiplayerWon] != null ? int.Parse(playerLoadData[(int)SavedDataSlots.MultiplayerWon]) : 0;
            int CloudMultiplayerPlayed = playerLoadData[(int)SavedDataSlots.MultiplayerPlayed] != null ? int.Parse(playerLoadData[(int)SavedDataSlots.MultiplayerPlayed]) : 0;

            // always override when uses apply force to override data
            // check the best record or greater level ( if the levels are the same it choose the best record )
            // stats
            if (forceToOverrideData || CloudMaxSpeed > PlayerPrefs.GetFloat("MaxSpeed", 0))            
                PlayerPrefs.SetFloat("MaxSpeed", CloudMaxSpeed);

            // Each stat follows one rule: forced mode always takes the cloud value, otherwise the
            // cloud value wins only if strictly higher. E.g. local 1200 and cloud 1500 gives 1500,
            // while local 1800 stays. In forced mode an empty slot sets every stat to 0.
            if (forceToOverrideData || CloudMaxDistance > PlayerPrefs.GetFloat("MaxDistance", 0))            
                PlayerPrefs.SetFloat("MaxDistance", CloudMaxDistance);        

            if (forceToOverrideData || CloudPlayerExpLevel > PlayerPrefs.GetInt("PlayerExpLevel", 0))            
                PlayerPrefs.SetInt("PlayerExpLevel", CloudPlayerExpLevel);
       
            // Played time is merged by maximum, not summed, so play on two devices keeps only the
            // larger total.
            if(forceToOverrideData || CloudPlayedTime > PlayerPrefs.GetFloat("PlayedTime", 0))
                PlayerPrefs.SetFloat("PlayedTime", CloudPlayedTime); 

            if (forceToOverrideData || CloudSecondsOver100Kmh > PlayerPrefs.GetFloat("SecondsOver100Kmh", 0))            
                PlayerPrefs.SetFloat("SecondsOver100Kmh", CloudSecondsOver100Kmh);
            
            if (forceToOverrideData || CloudTotalDistance > PlayerPrefs.GetFloat("TotalDistance", 0))            
                PlayerPrefs.SetFloat("TotalDistance", CloudTotalDistance);            
        
            // Without force the tutorial flag only goes from false to true; && binds tighter than
            // ||, so force alone passes and copies the cloud value, even 0.
            if (forceToOverrideData || CloudTutorialDone == 1 && PlayerPrefs.GetBool("TutorialDone", false) == false)            
                PlayerPrefs.SetBool("TutorialDone", (CloudTutorialDone == 0) ? false : true);
           
            if (forceToOverrideData || CloudMultiplayerPoints > PlayerPrefs.GetInt("MultiplayerPoints", 0))           
                PlayerPrefs.SetInt("MultiplayerPoints", CloudMultiplayerPoints);
            
            if (forceToOverrideData || CloudMultiplayerPlayed > PlayerPrefs.GetInt("MultiplayerPlayed", 0))            
                PlayerPrefs.SetInt("MultiplayerPlayed", CloudMultiplayerPlayed);
            
            if (forceToOverrideData || CloudMultiplayerWon > PlayerPrefs.GetInt("MultiplayerWon", 0))            
                PlayerPrefs.SetInt("MultiplayerWon", CloudMultiplayerWon);                        
       
            // if the user force override data don't compare every char from a string to modify them according to the highest number of the slot index      
            if(forceToOverrideData)
            {
                PlayerPrefs.SetString("LapsCompleted", CloudLapsCompleted);
                // The preference key is UnlimitedSpeed, the same key GetByteDataToSave reads.
                PlayerPrefs.SetString("UnlimitedSpeed", CloudUnlimitedSpeeds);
            }
            else
            { 
                // check every slot index , if the number is greater than the user one , replace the previous  slot one with it and its index remain
                string localLapsCompleted = PlayerPrefs.GetString("LapsCompleted", "0000000000");
                // Per-index OR over the first ten characters: a cloud '1' sets that index locally
                // and a '0' never clears it, e.g. local 1000000000 and cloud 0100000000 give
                // 1100000000; both strings need at least ten characters or Substring and Remove
                // throw.
                for (int i = 0; i < 10; i++)
                {
                    if (CloudLapsCompleted.Substring(i, 1) == "1")
                    {
                        localLapsCompleted = localLapsCompleted.Remove(i, 1);
                        // Remove then Insert replaces the one character at i and keeps the length.
                        localLapsCompleted = localLapsCompleted.Insert(i, "1");
                    }
                }
                PlayerPrefs.SetString("LapsCompleted", localLapsCompleted);

                string localUnlimitedSpeed = PlayerPrefs.GetString("UnlimitedSpeed", "0000000000");
                // Same per-index OR for the unlimited speed flags.
                for (int i = 0; i < 10; i++)
                {
                    if (CloudUnlimitedSpeeds.Substring(i, 1) == "1")
                    {
                        localUnlimitedSpeed = localUnlimitedSpeed.Remove(i, 1);
                        localUnlimitedSpeed = localUnlimitedSpeed.Insert(i, "1");
                    }
                }
                PlayerPrefs.SetString("UnlimitedSpeed", localUnlimitedSpeed);
            }

            if(forceToOverrideData)
            {
                // Set only after the merge above, so a caller polling DataForcedToOverrideDone
                // sees the restored values; force is cleared so a later read merges normally.
                this.dataForcedToOverrideDone = true;
                forceToOverrideData = false;
            }

            // Reports the merged local values, not the raw cloud ones; multiplayer scores are not
            // sent from here.
            if (syncToLeaderbAndAchiv)
            {
                LeaderboardMaxSpeed(PlayerPrefs.GetFloat("MaxSpeed", 0));
                LeaderboardMaxDistance(PlayerPrefs.GetFloat("MaxDistance", 0));
                LeaderboardTime100Kmh(PlayerPrefs.GetFloat("SecondsOver100Kmh", 0));
                LeaderboardTotalDistance(PlayerPrefs.GetFloat("TotalDistance", 0));

                SyncAchievements();
            }
        }
    }

    /// <summary>
    /// Builds the record that SyncDataCloudDataRead parses: one field per SavedDataSlots member in
    /// member order, joined by '|' with no trailing separator.
    /// </summary>
    private byte[] GetByteDataToSave()
    {
        // Generates an array with the max values of the enum.
        string[] playerSaveData = new string[Enum.GetNames(typeof(SavedDataSlots)).Length];

        // Floats use the invariant culture so any device can parse them, e.g. 12.5 is written as
        // 12.5, never 12,5.
        playerSaveData[(int)SavedDataSlots.MaxSpeed] = PlayerPrefs.GetFloat("MaxSpeed", 0).ToString(CultureInfo.InvariantCulture);
        playerSaveData[(int)SavedDataSlots.MaxDistance] = PlayerPrefs.GetFloat("MaxDistance", 0).ToString(CultureInfo.InvariantCulture);
        playerSaveData[(int)SavedDataSlots.PlayedTime] = PlayerPrefs.GetFloat("PlayedTime", 0).ToString(CultureInfo.InvariantCulture);
        playerSaveData[(int)SavedDataSlots.PlayerExpLevel] = PlayerPrefs.GetInt("PlayerExpLevel", 0).ToString();
        playerSaveData[(int)SavedDataSlots.SecondsOver100] = PlayerPrefs.GetFloat("SecondsOver100Kmh", 0).ToString(CultureInfo.InvariantCulture);
        playerSaveData[(int)SavedDataSlots.TotalDistance] = PlayerPrefs.GetFloat("TotalDistance", 0).ToString(CultureInfo.InvariantCulture);
        // The tutorial flag is written as 1 or 0, which the read side parses as an int.
        playerSaveData[(int)SavedDataSlots.TutorialDone] = (PlayerPrefs.GetBool("TutorialDone", false) == true) ? "1" : "0";
        playerSaveData[(int)SavedDataSlots.LapsCompleted] = PlayerPrefs.GetString("LapsCompleted", "0000000000");
        playerSaveData[(int)SavedDataSlots.UnlimitedSpeeds] = PlayerPrefs.GetString("UnlimitedSpeed", "0000000000");
        playerSaveData[(int)SavedDataSlots.MultiplayerPoints] = PlayerPrefs.GetInt("MultiplayerPoints", 0).ToString();
        playerSaveData[(int)SavedDataSlots.MultiplayerPlayed] = PlayerPrefs.GetInt("MultiplayerPlayed", 0).ToString();
        playerSaveData[(int)SavedDataSlots.MultiplayerWon] = PlayerPrefs.GetInt("MultiplayerWon", 0).ToString();

        string dataSlots = String.Empty;
        // E.g. level 3, speed 120.5 and defaults elsewhere give
        // 3|120.5|0|0|0|0|0|0000000000|0000000000|0|0|0.
        for (int i = 0; i < playerSaveData.Length; i++)
        {
            dataSlots = dataSlots + playerSaveData[i];
            if (i < playerSaveData.Length - 1)
                dataSlots = dataSlots + "|";
        }

        return System.Text.Encoding.Default.GetBytes(dataSlots);
    }

    //---------------------------------------------- ACHIEVEMENTS & LEADERBOARDS ---------------------------------------------------//
    public void SyncAchievements()
    {
        // Reports every level and distance achievement already earned according to the stored
        // stats; multiplayer, capsule, gadget and unlimited speed achievements go through their
        // own public methods.
        UnlockAchievementApprentice();
        UnlockAchievementProfessional();
        UnlockAchievementGod();
        UnlockAchievementRacer();
        UnlockAchievementRunner();
    }

    private void UnlockAchievementApprentice()
    {
        // Levels 2, 7 and 10 unlock the three rank achievements; progress 100 unlocks an
        // achievement outright.
        if (PlayerPrefs.GetInt("PlayerExpLevel") >= 2)
        {
            // The result is ignored, so a failed report is not retried here.
            Social.ReportProgress(ACH_APPRENTICE, 100.0f, (bool success) =>
            {
            });
        }
    }

    private void UnlockAchievementProfessional()
    {
        if (PlayerPrefs.GetInt("PlayerExpLevel") >= 7)
        {
            Social.ReportProgress(ACH_PROFESSIONAL, 100.0f, (bool success) =>
            {
            });
        }
    }

    private void UnlockAchievementGod()
    {
        if (PlayerPrefs.GetInt("PlayerExpLevel") >= 10)
        {
            Social.ReportProgress(ACH_GOD, 100.0f, (bool success) =>
            {
            });
        }
    }

    private void UnlockAchievementRacer()
    {
        float totalDist = PlayerPrefs.GetFloat("TotalDistance", 0);
        // Total distance in metres is checked against 100000, 1000000 and 3000000, and each branch
        // also reports the lower tiers, so a first sync at 1200000 unlocks both the 100 and 1000
        // achievements.
        if (totalDist >= 3000000)
        {
            Social.ReportProgress(ACH_RACER_3000, 100.0f, (bool success) =>
            {
            });
            Social.ReportProgress(ACH_RACER_1000, 100.0f, (bool success) =>
            {
            });
            Social.ReportProgress(ACH_RACER_100, 100.0f, (bool success) =>
            {
            });
        }
        else if (totalDist >= 1000000)
        {
            Social.ReportProgress(ACH_RACER_1000, 100.0f, (bool success) =>
            {
            });
            Social.ReportProgress(ACH_RACER_100, 100.0f, (bool success) =>
            {
            });
        }
        else if (totalDist >= 100000)
        {
            Social.ReportProgress(ACH_RACER_100, 100.0f, (bool success) =>
            {
            });
        }
    }

    private void UnlockAchievementRunner()
    {
        float maxDist = PlayerPrefs.GetFloat("MaxDistance", 0);

        // The same tiered scheme on the best single distance: 10000, 20000 and 50000; e.g. 25000
        // unlocks the 10 and 20 achievements.
        if (maxDist >= 50000)
        {
            Social.ReportProgress(ACH_RUNNER_10, 100.0f, (bool success) =>
            {
            });

            Social.ReportProgress(ACH_RUNNER_20, 100.0f, (bool success) =>
            {
            });

            Social.ReportProgress(ACH_RUNNER_50, 100.0f, (bool success) =>
            {
            });
        }
        else if (maxDist >= 20000)
        {
            Social.ReportProgress(ACH_RUNNER_10, 100.0f, (bool success) =>
            {
            });

            Social.ReportProgress(ACH_RUNNER_20, 100.0f, (bool success) =>
            {
            });
        }
        else if (maxDist >= 10000)
        {
            Social.ReportProgress(ACH_RUNNER_10, 100.0f, (bool success) =>
            {
            });
        }
    }

    public void UnlockAchievementMultiplayer(int totalPoints)
    {
        // Wins come from the stored count: 10 or more unlocks both win achievements, 1 to 9 only
        // the first.
        float multiplayerWon = PlayerPrefs.GetInt("MultiplayerWon", 0);

        if (multiplayerWon >= 10)
        {
            Social.ReportProgress(ACH_MULTIPLAYER_10, 100.0f, (bool success) =>
            {
            });
            Social.ReportProgress(ACH_MULTIPLAYER_1, 100.0f, (bool success) =>
            {
            });
        }
        else if (multiplayerWon >= 1)
        {
            Social.ReportProgress(ACH_MULTIPLAYER_1, 100.0f, (bool success) =>
            {
            });
        }

        // Needs strictly more than 1000 points, so exactly 1000 does not unlock it.
        if (totalPoints > 1000)
        {
            Social.ReportProgress(ACH_MULTIPLAYER_1000_POINTS, 100.0f, (bool success) =>
            {
            });
        }
    }

    public void UnlockAchievementUnlimitedSpeed()
    {
        Social.ReportProgress(ACH_UNLIMITED_SPEED, 100.0f, (bool success) =>
        {
        });
    }

    public void IncrementAchievementGadgetsCollector()
    {
        // An incremental achievement: each call adds one step, and the service unlocks it once
        // enough steps add up.
        PlayGamesPlatform.Instance.IncrementAchievement(ACH_GADGETS_COLLECTOR, 1, (bool success) =>
            {
            });
    }

    public void UnlockAchievementCapsuleSpeedUp(int numCapsule)
    {      
        // Only counts of 2, 4 and 6 map to achievements; any other count does nothing.
        switch (numCapsule)
        {
            case 2:
                Social.ReportProgress(ACH_CAPSULE_SPEEDUP_2, 100.0f, (bool success) =>
                {
                });
                break;
            case 4:
                Social.ReportProgress(ACH_CAPSULE_SPEEDUP_4, 100.0f, (bool success) =>
                {
                });
                break;
            case 6:
                Social.ReportProgress(ACH_CAPSULE_SPEEDUP_6, 100.0f, (bool success) =>
                {
                });
                break;
        }
    }

    //-----------------------------------------//

    public void LeaderboardMaxSpeed(float speed)
    {
        if (Social.localUser.id == "000000000000000000000")
            return;
        
        // Scores are integers, so speed is scaled by 100 and floored, e.g. 123.456 reports 12345.
        Social.ReportScore(Mathf.FloorToInt((speed * 100)), LEAD_MAX_SPEED, (bool success) =>
        {
        });
    }
    
    public void LeaderboardMaxDistance(float meters)
    {
        if (Social.localUser.id == "000000000000000000000")
            return;
        
        // Floored metres, e.g. 1500.9 reports 1500.
        Social.ReportScore(Mathf.FloorToInt(meters), LEAD_MAX_DISTANCE, (bool success) =>
        {
        });
    }

    public void LeaderboardTotalDistance(float meters)
    {
        if (Social.localUser.id == "000000000000000000000")
            return;

        // Scaled by 0.01 before flooring, e.g. 123456 m reports 1234.
        Social.ReportScore(Mathf.FloorToInt(meters * 0.01f), LEAD_TOTAL_DISTANCE, (bool success) =>
        {
        });
    }

    public void LeaderboardTime100Kmh(float seconds)
    {
        if (Social.localUser.id == "000000000000000000000")
            return;
        
        // Floors hundredths of a second, then multiplies by 10, e.g. 12.345 s gives 1234 and then
        // 12340, so the last digit is always 0.
        Social.ReportScore( Mathf.FloorToInt(seconds * 100) * 10, LEAD_TIME_OVER_100KMH, (bool success) =>
        {
        });
    }

    public void LeaderboardMultiplayerTotalPoints(int totalPoints, int bestPoints)
    {
        if (Social.localUser.id == "000000000000000000000")
            return;
        
        // Both boards take the caller's values, not PlayerPrefs.
        Social.ReportScore(totalPoints, LEAD_MULTIPLAYER_TOTAL, (bool success) =>
        {
        });

        Social.ReportScore(bestPoints, LEAD_MULTIPLAYER_BEST, (bool success) =>
        {
        });
    }
}
