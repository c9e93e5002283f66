// Issue 6: Google Play sign-in at start, the Google panel, the cloud save and the reports, through the menu scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Each test signs in through the GOOGLE_PLAY_ACCOUNT variable and reads what was reported from the
/// lines the game prints.
/// </summary>
public class GoogleTests : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter printed = new StringWriter();

	public GoogleTests()
	{
		// xUnit makes a new instance for each test, so each test gets its own temporary directory
		// and no cloud save from another test.
		Console.SetOut(printed);
		Environment.SetEnvironmentVariable("GOOGLE_PLAY_DIR", Directory.CreateTempSubdirectory("wheel-google-").FullName);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// Clears the account so that the next test starts signed out.
		Account(null);
		Environment.SetEnvironmentVariable("GOOGLE_PLAY_DIR", null);
	}

	static void Account(string account)
	{
		// The value is "id:name": "g1:Tester" signs in as Tester with id g1, and null leaves no
		// account.
		Environment.SetEnvironmentVariable("GOOGLE_PLAY_ACCOUNT", account);
	}

	static MyGooglePlay Google
	{
		// Looked up by tag on each use, so after Play.Start it is the new scene's object.
		get { return GameObject.FindWithTag("googlePlay").GetComponent<MyGooglePlay>(); }
	}

	// The achievements and scores reported, as printed after "google: ".
	IEnumerable<string> Reported
	{
		// Substring(8) cuts "google: ", leaving lines such as "score 1001 to
		// LEADERBOARD_ID_MULTIPLAYER_TOTAL".
		get { return printed.ToString().Split('\n').Where(l => l.StartsWith("google: achievement ") || l.StartsWith("google: score ")).Select(l => l.Substring(8)); }
	}

	// Opens the Google panel from the home menu.
	static void OpenPanel()
	{
		Play.Do("tap Google");
		Play.Wait(0.5f);
	}

	[Fact]
	public void StartSignsInStoresTheAccountAndMergesItsCloudSaveAgainAtTheNextStart()
	{
		Account("g1:Tester");
		string data = Play.Menu();
		Assert.True(Google.Authenticated);
		Assert.Equal(2, PlayerPrefs.GetInt("GoogleLoggedInCounter"));
		Assert.Equal("g1", PlayerPrefs.GetString("GoogleLastID"));
		PlayerPrefs.SetFloat("MaxSpeed", 150.5f);
		// 150.5 goes to the cloud while the local record becomes 90.
		Google.SaveDataToCloud();
		PlayerPrefs.SetFloat("MaxSpeed", 90f);
		PlayerPrefs.Flush();

		Play.Start(data);
		Play.Wait(0.1f);
		Assert.True(Google.Authenticated);
		// At the next start the cloud's higher 150.5 wins over the local 90.
		Assert.Equal(150.5f, PlayerPrefs.GetFloat("MaxSpeed"));
	}

	[Fact]
	public void StartGivesUpWithoutAnAccountAndSignsOutAnotherThanTheStoredOne()
	{
		string data = Play.Menu();
		Assert.False(Google.Authenticated);
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleLoggedInCounter"));
		Account("g2:Other");
		// With the counter at 1, starting with an account does not even try to sign in.
		Play.Start(data);
		Play.Wait(0.1f);
		Assert.False(Google.Authenticated);
		Assert.DoesNotContain("google: signed in", printed.ToString());

		// This looks like an earlier sign-in as g1, so the start signs in as g2.
		PlayerPrefs.SetInt("GoogleLoggedInCounter", 2);
		PlayerPrefs.SetString("GoogleLastID", "g1");
		PlayerPrefs.Flush();
		Play.Start(data);
		Play.Wait(0.1f);
		// It then signs out at once because the id differs from the stored one, leaving the
		// counter at 1 and the stored id as g1.
		Assert.Contains("google: signed in as Other (g2)\ngoogle: signed out\n", printed.ToString());
		Assert.False(Google.Authenticated);
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleLoggedInCounter"));
		Assert.Equal("g1", PlayerPrefs.GetString("GoogleLastID"));
	}

	[Fact]
	public void PanelSignsInShowsTheUserOpensTheScreensAndSignsOut()
	{
		Play.Menu();
		// The account appears only after the menu has loaded, so the start's sign-in failed and
		// the panel offers LogIn.
		Account("g1:Tester");
		OpenPanel();
		Assert.Contains("Back, LogIn", Play.Screen());
		Play.Do("tap LogIn");
		Play.Wait(0.5f);
		Assert.Contains("InfoLogIn: LogIn in progress...", Play.Screen());
		Assert.NotNull(Play.Find("Loading Icon(Clone)"));
		Play.Wait(2);
		Assert.Contains("UserName: Tester\n", Play.Screen());
		Assert.Contains("Back, Achievements, Leaderboards, LogOut", Play.Screen());
		Assert.Null(Play.Find("Loading Icon(Clone)"));
		Assert.Same(Google.UserIcon, Play.Find("UserImage").GetComponent<Image>().sprite.texture);
		Assert.Equal("g1", PlayerPrefs.GetString("GoogleLastID"));

		Play.Do("tap Achievements");
		Play.Wait(0.5f);
		Play.Do("tap Leaderboards");
		Play.Wait(0.5f);
		Assert.Contains("google: achievements screen\n", printed.ToString());
		Assert.Contains("google: leaderboards screen\n", printed.ToString());

		Play.Do("tap LogOut");
		Play.Wait(0.5f);
		Assert.False(Google.Authenticated);
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleLoggedInCounter"));
		Assert.Contains("Back, LogIn", Play.Screen());
	}

	[Fact]
	public void PanelSignInFailureShowsTheLoggedOutPanelAgain()
	{
		// No account is set, so the panel's sign-in fails.
		Play.Menu();
		OpenPanel();
		Play.Do("tap LogIn");
		Play.Wait(2);
		Assert.False(Google.Authenticated);
		Assert.DoesNotContain("InfoLogIn", Play.Screen());
		Assert.Contains("Back, LogIn", Play.Screen());
		Assert.Null(Play.Find("Loading Icon(Clone)"));
		// The global loading flag is cleared after the failure as well.
		Assert.False(GlobalVariables.loading);
	}

	[Fact]
	public void PanelSignInOfANewAccountRestoresItsCloudSaveOverTheLocalRecords()
	{
		// Other's records go to the cloud from one phone; Other then signs in on another phone, where g1 played last.
		Account("g2:Other");
		Play.Menu();
		PlayerPrefs.SetFloat("MaxSpeed", 80f);
		Google.SaveDataToCloud();
		Account(null);
		Play.Menu();
		PlayerPrefs.SetString("GoogleLastID", "g1");
		PlayerPrefs.SetFloat("MaxSpeed", 300f);
		Account("g2:Other");
		OpenPanel();
		Play.Do("tap LogIn");
		// 1.4 s in, the sync message for a new player shows.
		Play.Wait(1.4f);
		Assert.Contains("InfoLogIn: New player Logged In. / Sync in progress...", Play.Screen());
		Play.Wait(0.5f);
		Assert.Contains("UserName: Other\n", Play.Screen());
		// 80 replaces the higher local 300: a new account restores its save rather than merging.
		Assert.Equal(80f, PlayerPrefs.GetFloat("MaxSpeed"));
		Assert.Equal("g2", PlayerPrefs.GetString("GoogleLastID"));
	}

	static void SetRecords(float maxSpeed, float maxDistance, string laps, string unlimited, bool tutorial)
	{
		PlayerPrefs.SetFloat("MaxSpeed", maxSpeed);
		PlayerPrefs.SetFloat("MaxDistance", maxDistance);
		PlayerPrefs.SetString("LapsCompleted", laps);
		PlayerPrefs.SetString("UnlimitedSpeed", unlimited);
		PlayerPrefs.SetBool("TutorialDone", tutorial);
	}

	[Fact]
	public void CloudSaveReadBackByRestoreGivesTheSameRecords()
	{
		Account("g1:Tester");
		Play.Menu();
		SetRecords(123.25f, 4567.5f, "1010000000", "0100000000", true);
		PlayerPrefs.SetInt("PlayerExpLevel", 4);
		PlayerPrefs.SetFloat("TotalDistance", 98765.5f);
		PlayerPrefs.SetFloat("PlayedTime", 3600.5f);
		PlayerPrefs.SetFloat("SecondsOver100Kmh", 12.5f);
		PlayerPrefs.SetInt("MultiplayerPoints", 700);
		PlayerPrefs.SetInt("MultiplayerWon", 3);
		PlayerPrefs.SetInt("MultiplayerPlayed", 9);
		Google.SaveDataToCloud();
		SetRecords(999f, 99999f, "1111111111", "1111111111", false);
		PlayerPrefs.SetInt("PlayerExpLevel", 9);
		PlayerPrefs.SetInt("MultiplayerWon", 0);

		// A restore takes every saved value as it was, including lower ones and MultiplayerWon
		// back from 0 to 3.
		Google.RestoreDataFromCloud();
		Assert.True(Google.DataForcedToOverrideDone);
		Assert.Equal(123.25f, PlayerPrefs.GetFloat("MaxSpeed"));
		Assert.Equal(4567.5f, PlayerPrefs.GetFloat("MaxDistance"));
		Assert.Equal("1010000000", PlayerPrefs.GetString("LapsCompleted"));
		Assert.Equal("0100000000", PlayerPrefs.GetString("UnlimitedSpeed"));
		Assert.True(PlayerPrefs.GetBool("TutorialDone"));
		Assert.Equal(4, PlayerPrefs.GetInt("PlayerExpLevel"));
		Assert.Equal(98765.5f, PlayerPrefs.GetFloat("TotalDistance"));
		Assert.Equal(3600.5f, PlayerPrefs.GetFloat("PlayedTime"));
		Assert.Equal(12.5f, PlayerPrefs.GetFloat("SecondsOver100Kmh"));
		Assert.Equal(700, PlayerPrefs.GetInt("MultiplayerPoints"));
		Assert.Equal(3, PlayerPrefs.GetInt("MultiplayerWon"));
		Assert.Equal(9, PlayerPrefs.GetInt("MultiplayerPlayed"));
	}

	// A save written by a phone with a decimal comma restores on one with a decimal point, and the other way.
	[Fact]
	public void CloudSaveRestoresTheRecordsAcrossPhonesWithAnotherDecimalSeparator()
	{
		Account("g1:Tester");
		Play.Menu();
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			foreach ((string writer, string reader) in new[] { ("de-DE", "en-US"), ("en-US", "de-DE") })
			{
				// de-DE writes the decimal comma and en-US the decimal point; the second pair
				// reverses the roles.
				CultureInfo.CurrentCulture = new CultureInfo(writer);
				PlayerPrefs.SetFloat("MaxDistance", 344.915f);
				Google.SaveDataToCloud();
				CultureInfo.CurrentCulture = new CultureInfo(reader);
				Google.RestoreDataFromCloud();
				Assert.Equal(344.915f, PlayerPrefs.GetFloat("MaxDistance"));
			}
		}
		finally
		{
			// Restored even when an assertion fails, so later tests keep the culture they started
			// with.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void SyncKeepsTheHigherValueOrsTheLapStringsAndNeverUndoesTheTutorial()
	{
		Account("g1:Tester");
		Play.Menu();
		SetRecords(200f, 10f, "1000000000", "0000000001", true);
		Google.SaveDataToCloud();
		SetRecords(300f, 5f, "0100000000", "0000000000", false);
		// Local 300 beats the cloud's 200; the cloud's 10 beats the local 5. The lap strings are
		// ORed: 1000000000 with 0100000000 gives 1100000000. The cloud's done tutorial marks it
		// done locally.
		Google.SyncDataCloud(false);
		Assert.Equal(300f, PlayerPrefs.GetFloat("MaxSpeed"));
		Assert.Equal(10f, PlayerPrefs.GetFloat("MaxDistance"));
		Assert.Equal("1100000000", PlayerPrefs.GetString("LapsCompleted"));
		Assert.Equal("0000000001", PlayerPrefs.GetString("UnlimitedSpeed"));
		Assert.True(PlayerPrefs.GetBool("TutorialDone"));

		SetRecords(300f, 10f, "1100000000", "0000000001", false);
		Google.SaveDataToCloud();
		PlayerPrefs.SetBool("TutorialDone", true);
		// With the tutorial not done in the cloud, the local done one stays done.
		Google.SyncDataCloud(false);
		Assert.True(PlayerPrefs.GetBool("TutorialDone"));
	}

	// The dashboard's end-of-run reports belong to the Game scene (another issue): here its calls are made on the menu's MyGooglePlay.
	[Fact]
	public void RunEndSyncsAchievementsReportsFourLeaderboardsAndSaves()
	{
		Account("g1:Tester");
		Play.Menu();
		PlayerPrefs.SetInt("PlayerExpLevel", 7);
		PlayerPrefs.SetFloat("TotalDistance", 1000000f);
		PlayerPrefs.SetFloat("MaxDistance", 20000f);
		Google.SyncAchievements();
		Google.LeaderboardMaxSpeed(123.456f);
		Google.LeaderboardMaxDistance(20000.9f);
		Google.LeaderboardTotalDistance(1000000f);
		Google.LeaderboardTime100Kmh(12.345f);
		Google.SaveDataToCloud();
		// Experience level 7 gives both APPRENTICE and PROFESSIONAL, the total distance both RACER
		// achievements, and the 20000 max distance both RUNNER ones. The four scores follow, in
		// the order they were reported.
		Assert.Equal(new[]
		{
			"achievement ACHIEVEMENT_ID_APPRENTICE 100%", "achievement ACHIEVEMENT_ID_PROFESSIONAL 100%",
			"achievement ACHIEVEMENT_ID_RACER_1000 100%", "achievement ACHIEVEMENT_ID_RACER_100 100%",
			"achievement ACHIEVEMENT_ID_RUNNER_10 100%", "achievement ACHIEVEMENT_ID_RUNNER_20 100%",
			"score 12345 to LEADERBOARD_ID_MAX_SPEED", "score 20000 to LEADERBOARD_ID_MAX_DISTANCE",
			"score 10000 to LEADERBOARD_ID_TOTAL_DISTANCE", "score 12340 to LEADERBOARD_ID_TIME_OVER_100KMH"
		}, Reported);
		Assert.Contains("log: OnSavedGameWritten Success", printed.ToString());
	}

	[Fact]
	public void GadgetsCapsulesUnlimitedSpeedAndMultiplayerReportOnlyAtTheirThresholds()
	{
		Account("g1:Tester");
		Play.Menu();
		Google.IncrementAchievementGadgetsCollector();
		// With 3 nothing is reported; 4 unlocks CAPSULE_SPEEDUP_4.
		Google.UnlockAchievementCapsuleSpeedUp(3);
		Google.UnlockAchievementCapsuleSpeedUp(4);
		Google.UnlockAchievementUnlimitedSpeed();
		PlayerPrefs.SetInt("MultiplayerWon", 1);
		// With one win, each call unlocks MULTIPLAYER_1 again. The 1000-points achievement comes
		// only with 1001, not at 1000.
		Google.UnlockAchievementMultiplayer(1000);
		Google.UnlockAchievementMultiplayer(1001);
		Google.LeaderboardMultiplayerTotalPoints(1001, 400);
		Assert.Equal(new[]
		{
			"achievement ACHIEVEMENT_ID_GADGETS_COLLECTOR +1", "achievement ACHIEVEMENT_ID_CAPSULE_SPEEDUP_4 100%",
			"achievement ACHIEVEMENT_ID_UNLIMITED_SPEED 100%", "achievement ACHIEVEMENT_ID_MULTIPLAYER_1 100%",
			"achievement ACHIEVEMENT_ID_MULTIPLAYER_1 100%", "achievement ACHIEVEMENT_ID_MULTIPLAYER_1000_POINTS 100%",
			"score 1001 to LEADERBOARD_ID_MULTIPLAYER_TOTAL", "score 400 to LEADERBOARD_ID_MULTIPLAYER_BEST"
		}, Reported);
	}

	[Fact]
	public void ThePlaceholderUserIdReportsNoScore()
	{
		Account("000000000000000000000:Placeholder");
		Play.Menu();
		Assert.True(Google.Authenticated);
		Google.LeaderboardMaxSpeed(100f);
		Google.LeaderboardMaxDistance(100f);
		Google.LeaderboardTotalDistance(100f);
		Google.LeaderboardTime100Kmh(100f);
		Google.LeaderboardMultiplayerTotalPoints(100, 100);
		Assert.Empty(Reported);
	}
}
