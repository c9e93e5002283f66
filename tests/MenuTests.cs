/*
 * Checks the home menu's own flow. The splash fades out at start, panels open from their buttons
 * and close with Back or escape, and Back on home opens the exit panel. Quit flushes the
 * preferences before the quit request.
 */
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuTests
{
	[Fact]
	public void StartFadesTheSplashOutOnTheHomeMenu()
	{
		Play.Start();
		Play.Wait(0.2f);
		// Loading stays set while the splash shows and clears once it has faded.
		Assert.True(GlobalVariables.loading);
		Play.Wait(5);
		Assert.False(GlobalVariables.loading);
		Assert.Null(Play.Find("SplashScreen(Clone)"));
		Assert.Contains("buttons: Levels, Controls, Stats, Google, Info, Gadgets, Sounds, Multiplayer, Exit", Play.Screen());
	}

	[Fact]
	public void HomeButtonsOpenTheirPanelsAndBackReturns()
	{
		Play.Menu();
		Play.Do("tap Stats");
		Play.Wait(0.5f);
		Assert.NotNull(Play.Find("StatsPanel"));
		Assert.Null(Play.Find("Home"));
		Play.Do("tap Back");
		Assert.NotNull(Play.Find("Home"));
		Assert.Null(Play.Find("StatsPanel"));
		Play.Do("tap Sounds");
		Play.Wait(0.5f);
		Play.Do("key escape");
		Assert.NotNull(Play.Find("Home"));
		Assert.Null(Play.Find("SoundsPanel"));
	}

	[Fact]
	public void BackOnHomeOpensTheExitPanelAndBackAgainClosesIt()
	{
		Play.Menu();
		Play.Do("key escape");
		Assert.NotNull(Play.Find("ExitPanel"));
		Assert.Null(Play.Find("Home"));
		Play.Do("key escape");
		Assert.NotNull(Play.Find("Home"));
		Assert.Null(Play.Find("ExitPanel"));
	}

	[Fact]
	public void QuitFlushesThePreferencesPlaysTheWheelOutAndEnds()
	{
		string data = Play.Menu();
		// Set without a flush, so only Quit's flush can carry it into the data the next start
		// reads.
		PlayerPrefs.SetInt("Marker", 7);
		Play.Do("tap Exit");
		Play.Do("tap Quit");
		Play.Wait(0.5f);
		// The quit request waits for the splash to play out.
		Assert.False(Engine.quitRequested);
		Assert.NotNull(Play.Find("SplashScreen(Clone)"));
		Play.Wait(5);
		Assert.True(Engine.quitRequested);
		Play.Start(data);
		Assert.Equal(7, PlayerPrefs.GetInt("Marker"));
	}
}
