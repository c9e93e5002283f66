/*
 * Runs levels through touches on the drive pad, tilt commands and direct calls into the race's
 * components, and checks the wheel, camera, HUD, dashboard and stored records. Race starts a level
 * after an optional store of values and returns the Wheel; Hold and Release press and lift the
 * pad. Until reports whether a condition came within the given seconds, and the tests assert it.
 * DriveOff and EndRun finish a run so the dashboard shows, UsePortal moves the wheel between
 * tracks, and ActiveTracks tells which track is live.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class RaceTests
{
	[Fact]
	public void ALevelStartsFromTheMenuCountsDownAndThenThePadDrives()
	{
		Play.Menu();
		Play.Do("tap Levels");
		Play.Wait(1);
		Play.Do("tap Level01");
		Assert.True(Until(() => Play.Find("Player") != null, 5));
		Assert.NotNull(Play.Find("SplashScreen(Clone)"));
		Assert.True(GlobalVariables.loading);
		List<string> counts = new List<string>();
		// Records each new CountDownText, waiting up to 10 s per change. Until runs before the
		// count check, so after the fourth entry one more wait for a change still happens.
		while (Until(() => Text("CountDownText") != (counts.Count > 0 ? counts[counts.Count - 1] : ""), 10) && counts.Count < 4)
		{
			counts.Add(Text("CountDownText"));
			if (counts.Count == 1)
			{
				// The splash has faded out over the loaded tracks: one of the level's three shows.
				Assert.Null(Play.Find("SplashScreen(Clone)"));
				Assert.Single(ActiveTracks());
				// A touch on the pad during the countdown leaves the wheel at rest.
				Play.Do("touch 460 200 0.5");
				Assert.Equal(0f, Play.Wheel().RealForwardVelocity);
			}
		}
		Assert.Equal(new[] { "3", "2", "1", "GO!!!" }, counts);
		Play.Do("touch 460 200 1");
		Assert.True(Play.Wheel().RealForwardVelocity > 20f);
		Play.Wait(1.2f);
		Assert.Null(Play.Find("CountDown"));
	}

	[Fact]
	public void ATouchOnThePadDrivesAndSteersTheCameraFollowsAndTheSpeedometerShowsIt()
	{
		// MaxSpeed is stored low at 10 so this run sets a record and the notification shows. Touch
		// control is expected, with no KeyboardControl object.
		Wheel wheel = Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetFloat("MaxSpeed", 10f));
		Assert.Null(Play.Find("KeyboardControl"));
		Hold(460, 200, 2f);
		Assert.True(wheel.speed);
		Assert.Equal(0f, wheel.direction);
		Assert.InRange(wheel.RealForwardVelocity, 40f, 65f);
		// The shown speed is a whole number up to 3 below the real velocity.
		Assert.InRange(int.Parse(Text("Speed")), wheel.RealForwardVelocity - 3f, wheel.RealForwardVelocity);
		Assert.Contains("NotificationText: New Record: Max Speed!", Play.Screen());
		Transform camera = Play.Find("Main Camera").transform;
		// The camera must stay within 3 of the CameraPosition anchor under the wheel.
		Assert.True(Vector3.Distance(camera.position, wheel.transform.Find("CameraRotation/CameraPosition").position) < 3f);

		// Two speed-ups lift the cap to 115: above 100 the trail shows, and it goes when the speed drops.
		SpeedUpController speedUp = Play.Find("GameController").GetComponent<SpeedUpController>();
		speedUp.IncreaseSpeed();
		speedUp.IncreaseSpeed();
		Assert.Null(Play.Find("Trail"));
		Assert.True(Until(() => wheel.RealForwardVelocity > 100f, 4));
		Play.Wait(0.1f);
		Assert.NotNull(Play.Find("Trail"));
		// Only the decimal part of the distance has moved so far.
		Assert.Equal("0", Text("Distance"));
		Assert.NotEqual("0", Text("DistanceDecimal"));
		Release();
		Play.Wait(2f);
		// Two seconds off the pad bring the speed down, and the trail goes.
		Assert.Null(Play.Find("Trail"));

		// Towards the pad's right edge the wheel turns right.
		Hold(900, 200, 0.3f);
		// Within 0.3 s the heading swings 5 to 60 degrees.
		Assert.True(wheel.direction > 0.5f);
		Assert.InRange(wheel.transform.rotation.eulerAngles.y, 5f, 60f);
		Release();
	}

	[Fact]
	public void TheAdvancedPadTakesTheWholeWidthAndTiltSteersFromItsCalibration()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level01);
		// On the default pad, x 1100 is outside the pad and the wheel stays still.
		Hold(1100, 200, 0.5f);
		Assert.Equal(0f, wheel.RealForwardVelocity);
		Release();

		wheel = Race(GlobalVariables.LevelsList.Level01, () =>
		{
			PlayerPrefs.SetBool("AdvancedControls", true);
			PlayerPrefs.SetBool("SteerTilt", true);
			PlayerPrefs.SetFloat("TiltCalibrationX", 0.1f);
		});
		Hold(1100, 200, 0.5f);
		Assert.True(wheel.RealForwardVelocity > 0f);
		// A tilt equal to the stored calibration of 0.1 steers straight; at 0.3 the direction
		// passes 0.4.
		Play.Do("tilt 0.1");
		Play.Wait(0.5f);
		Assert.Equal(0f, wheel.direction, 2);
		// The camera rolls with the tilt and keeps its pitch.
		Transform cameraRotation = wheel.transform.Find("CameraRotation");
		// The pitch is set by hand to 10 so the check after the tilt shows only the roll changed.
		// A roll of 348 degrees is -12.
		cameraRotation.localRotation = Quaternion.Euler(10f, 0f, 0f);
		Play.Do("tilt 0.3");
		Play.Wait(0.5f);
		Assert.True(wheel.direction > 0.4f);
		Assert.Equal(10f, cameraRotation.localRotation.eulerAngles.x, 1);
		Assert.Equal(348f, cameraRotation.localRotation.eulerAngles.z, 1);
		Play.Do("tilt 0.1");
		Play.Wait(0.5f);
		Assert.Equal(0f, wheel.direction, 2);
		Release();
	}

	[Fact]
	public void DrivingDrainsTheBatteryFloorsChargeAndDrainDamageSmokesAndAtZeroTheRunEnds()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level01);
		BatteryControl battery = wheel.GetComponent<BatteryControl>();
		HealthControl health = wheel.GetComponent<HealthControl>();
		Hold(460, 200, 2f);
		Assert.InRange(battery.Level, 97f, 99f);
		// The fill is Level times 0.0075, so a level of 100 fills 0.75 of the bar.
		Assert.Equal(battery.Level * 0.0075f, Play.Find("BatteryLevel").GetComponent<Image>().fillAmount, 4);

		// Past the second light trigger a floor lights under the wheel.
		Assert.True(Until(() => Play.Find("FloorLightLeft") != null || Play.Find("FloorLightRight") != null, 12));
		FloorLightControl floor = (Play.Find("FloorLightLeft") ?? Play.Find("FloorLightRight")).GetComponent<FloorLightControl>();
		// The floor's type is set by hand to time the effects: a drowning floor takes more than 2
		// in 0.5 s and some health, and a charging floor gives more than 2 in 0.2 s.
		floor.flooType = FloorLightControl.FloorType.DrowningBattery;
		float level = battery.Level;
		Play.Wait(0.5f);
		Assert.True(battery.Level < level - 2f);
		Assert.True(health.Level < 100f);
		Assert.NotNull(Play.Find("BatteryDrowning"));
		floor.flooType = FloorLightControl.FloorType.ChargingBattery;
		level = battery.Level;
		Play.Wait(0.2f);
		Assert.True(battery.Level > level + 2f);
		Assert.NotNull(Play.Find("BatteryCharging"));

		// A hit flashes the pain overlay; below 50 the wheel smokes.
		health.GetDamage(60f);
		Play.Wait(0.1f);
		Image pain = Play.Find("Pain").GetComponent<Image>();
		Assert.True(pain.enabled && pain.color.a > 0.3f);
		Assert.NotNull(wheel.transform.Find("Smoke(Clone)"));
		Assert.NotNull(wheel.transform.Find("Sparks(Clone)"));
		Play.Wait(1f);
		Assert.False(pain.enabled);

		// Flat: the wheel brakes, and once it has stopped the run ends.
		floor.flooType = FloorLightControl.FloorType.None;
		// 200 flattens the battery, but the wheel still rolls half a second later. The dashboard
		// appears only once it has stopped.
		battery.Discharge(200f);
		Play.Wait(0.5f);
		Assert.True(wheel.RealForwardVelocity > 0f);
		Assert.Null(Play.Find("DashboardPanel"));
		Assert.True(Until(() => Play.Find("DashboardPanel") != null, 5));
		Assert.Equal(0f, wheel.RealForwardVelocity);
		Release();
	}

	// Drives off the road's side: off the road too long, the run ends.
	static void DriveOff(float seconds)
	{
		// Drives straight for the given seconds, then holds x 20 for 1.5 s to steer off the road;
		// 0 seconds steers off at once.
		Hold(460, 200, seconds);
		Hold(20, 200, 1.5f);
		Release();
		Assert.True(Until(() => Play.Find("DashboardPanel") != null, 8));
	}

	[Fact]
	public void TheDashboardCountsUpStoresTheRecordsAndRestarts()
	{
		// A first run: its speed is stored, but is no new record.
		Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetFloat("TotalDistance", 1000f));
		Speedometer speedometer = Play.Find("Speedometer").GetComponent<Speedometer>();
		DriveOff(3f);
		float distance = speedometer.GetDistance;
		// During the count-up the speed shows 0.00, and RunDistance counts between 1 and the run's
		// distance.
		Assert.Equal("0.00 Km/h", Text("MaxSpeed"));
		float maxSpeed = speedometer.GetMaxSpeed;
		Assert.True(maxSpeed > 40f);
		Play.Wait(1f);
		int counted = int.Parse(Text("RunDistance").Split(' ')[0]);
		Assert.InRange(counted, 1, (int)distance - 1);
		Assert.Null(Play.Find("Restart"));

		// A tap skips to the results.
		Play.Do("touch 600 400");
		// The speed is cut to hundredths: 52.678 gives FloorToInt(5267.8) = 5267, shown as 52.67
		// Km/h.
		Assert.Equal((Mathf.FloorToInt(maxSpeed * 100) * 0.01).ToString("0.00") + " Km/h", Text("MaxSpeed"));
		Assert.Equal(Mathf.FloorToInt(distance) + " m", Text("RunDistance"));
		Assert.NotNull(Play.Find("Restart"));
		Assert.NotNull(Play.Find("Menu"));
		// There is no Rate button after this first run; AskToRateCounter reads 6.
		Assert.Null(Play.Find("Rate"));
		Assert.Null(Play.Find("NewSpeed").GetComponent<Image>().overrideSprite);
		Assert.Equal(maxSpeed, PlayerPrefs.GetFloat("MaxSpeed"));
		Assert.Equal(distance, PlayerPrefs.GetFloat("MaxDistance"), 3);
		Assert.Equal(1000f + distance, PlayerPrefs.GetFloat("TotalDistance"), 2);
		Assert.True(PlayerPrefs.GetFloat("PlayedTime") > 5f);
		Assert.Equal(6, PlayerPrefs.GetInt("AskToRateCounter"));
		// No lap was completed, so the laps string stays at its default of all zeros.
		Assert.Equal("0000000000", PlayerPrefs.GetString("LapsCompleted", "0000000000"));

		Play.Do("tap Restart");
		Assert.True(Until(() => Text("CountDownText") == "3", 10));
		// A new Speedometer is found after the restart, and its distance starts at 0.
		Assert.Equal(0f, Play.Find("Speedometer").GetComponent<Speedometer>().GetDistance);
	}

	[Fact]
	public void TheExperienceLevelRisesOnlyPastBothThresholds()
	{
		Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetFloat("TotalDistance", 1950f));
		// A run of 3050 m: 5000 m in all, not past the 5000 m of level 1.
		Play.Find("Speedometer").GetComponent<Speedometer>().AddDistance(3050f, 1f);
		EndRun();
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerExpLevel", 0));

		Race(GlobalVariables.LevelsList.Level01, () =>
		{
			PlayerPrefs.SetFloat("TotalDistance", 4000f);
			PlayerPrefs.SetFloat("MaxSpeed", 10f);
		});
		// 4000 plus 3050 makes 7050 m, past 5000, so the level rises. The run also beats the
		// stored MaxSpeed of 10, so both the level badge and the speed badge show.
		Play.Find("Speedometer").GetComponent<Speedometer>().AddDistance(3050f, 1f);
		EndRun();
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerExpLevel", 0));
		DashboardControl dashboard = Play.Find("DashboardPanel").GetComponent<DashboardControl>();
		Assert.Equal(dashboard.textureExp, Play.Find("NewLevel").GetComponent<Image>().overrideSprite);
		Assert.Equal(dashboard.textureSpeed, Play.Find("NewSpeed").GetComponent<Image>().overrideSprite);
	}

	// Ends the run with a flat battery and skips to the results.
	static void EndRun()
	{
		// Release comes first, then the discharge. Once the dashboard is up, a second's wait and a
		// tap skip the count-up to the results, where Menu shows.
		Release();
		Play.Find("Player").GetComponent<BatteryControl>().Discharge(200f);
		Assert.True(Until(() => Play.Find("DashboardPanel") != null, 5));
		Play.Wait(1f);
		Play.Do("touch 600 400");
		Assert.NotNull(Play.Find("Menu"));
	}

	[Fact]
	public void TheRatePromptComesAfterItsRunsAndRemembersTheAnswer()
	{
		// A counter of 10 brings the Rate button. AskMeLater and RateIt each set it back to 0,
		// while NeverAskMe sets NeverAskRating and leaves it at 10.
		Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetInt("AskToRateCounter", 10));
		EndRun();
		Play.Do("tap Rate");
		Play.Wait(0.5f);
		// Rate swaps the stats area for the rate area; AskMeLater swaps back and removes the Rate
		// button.
		Assert.NotNull(Play.Find("RateArea"));
		Assert.Null(Play.Find("StatsArea"));
		Play.Do("tap AskMeLater");
		Play.Wait(0.5f);
		Assert.Equal(0, PlayerPrefs.GetInt("AskToRateCounter"));
		Assert.Null(Play.Find("Rate"));
		Assert.NotNull(Play.Find("StatsArea"));

		Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetInt("AskToRateCounter", 10));
		EndRun();
		Play.Do("tap Rate");
		Play.Wait(0.5f);
		Play.Do("tap RateIt");
		Play.Wait(0.5f);
		Assert.Equal(0, PlayerPrefs.GetInt("AskToRateCounter"));

		Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetInt("AskToRateCounter", 10));
		EndRun();
		Play.Do("tap Rate");
		Play.Wait(0.5f);
		Play.Do("tap NeverAskMe");
		Play.Wait(0.5f);
		Assert.True(PlayerPrefs.GetBool("NeverAskRating"));
		Assert.Equal(10, PlayerPrefs.GetInt("AskToRateCounter"));
	}

	[Fact]
	public void TheTutorialTellsWhatToDoAndIsDoneOnlyPastItsLine()
	{
		Race(GlobalVariables.LevelsList.Tutorial);
		Hold(460, 200, 1f);
		Assert.Contains("NotificationText: Touch the left part of the screen to drive", Play.Screen());
		Play.Wait(1f);
		// Leaving the road early earns the try-again message and leaves TutorialDone false.
		DriveOff(0f);
		Play.Wait(2f);
		Assert.Contains("TutorialMessage: Come on man! / Not quite there yet! / Try again!", Play.Screen());
		Assert.False(PlayerPrefs.GetBool("TutorialDone"));

		Race(GlobalVariables.LevelsList.Tutorial);
		Hold(460, 200, 1f);
		// Past the line and through the portal at top speed: a flat battery then stops the wheel and ends the run.
		string track = ActiveTracks()[0];
		// The first active track's name changes once the wheel has gone through the portal.
		Assert.True(Until(() => ActiveTracks()[0] != track, 25));
		Play.Wait(2f);
		Play.Wheel().GetComponent<BatteryControl>().Discharge(200f);
		Assert.True(Until(() => Play.Find("DashboardPanel") != null, 8));
		Play.Wait(2f);
		Assert.Contains("TutorialMessage: Tutorial Completed! / Now you can start / playing seriously!", Play.Screen());
		Assert.True(PlayerPrefs.GetBool("TutorialDone"));
	}

	[Fact]
	public void APauseDuringTheCountdownHoldsIt()
	{
		Play.Menu();
		GlobalVariables.levelLoaded = GlobalVariables.LevelsList.Level01;
		// Starts the game from the menu controller without the Levels panel. Pausing at 2 holds
		// the count for 3 s, and Continue lets it reach GO within 3 s.
		Play.Find("GameController").GetComponent<MenuController>().SetGameState(GlobalVariables.GameStates.Play);
		Assert.True(Until(() => Text("CountDownText") == "2", 15));
		Play.Do("tap PauseButton");
		Play.Wait(3f);
		Assert.Equal("2", Text("CountDownText"));
		Play.Do("tap Continue");
		Assert.True(Until(() => Text("CountDownText") == "GO!!!", 3));
	}

	[Fact]
	public void ThePauseButtonOrBackPausesAndThePauseMenuContinuesOrGoesHome()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level01, () => PlayerPrefs.SetFloat("SFXVolume", 0.4f));
		Hold(460, 200, 1f);
		Release();
		// The effects play at the effects volume, and the pause holds them.
		AudioSource squeal = wheel.GetComponent<AudioSource>();
		// The squeal plays at the stored SFXVolume of 0.4 and stops when the game pauses.
		Assert.Equal(0.4f, squeal.volume);
		squeal.Play();
		Play.Do("tap PauseButton");
		Assert.False(squeal.isPlaying);
		Assert.Contains("buttons: Continue, Restart, Home", Play.Screen());
		Vector3 position = wheel.transform.position;
		string speed = Text("Speed");
		Play.Wait(1f);
		// While paused, the position and the shown speed stay fixed. After Continue the wheel
		// moves more than 5 along z in a second.
		Assert.Equal(position, wheel.transform.position);
		Assert.Equal(speed, Text("Speed"));
		Play.Do("tap Continue");
		Play.Wait(1f);
		Assert.Null(Play.Find("PausePanel"));
		Assert.True(wheel.transform.position.z > position.z + 5f);

		// Escape toggles the pause panel, so a third escape opens it again for the Home tap.
		Play.Do("key escape");
		Assert.NotNull(Play.Find("PausePanel"));
		Play.Do("key escape");
		Assert.Null(Play.Find("PausePanel"));
		Play.Do("key escape");
		Play.Do("tap Home");
		// Home ends on the menu with loading cleared and no Player.
		Assert.True(Until(() => Play.Find("Levels") != null && !GlobalVariables.loading, 10));
		Assert.Null(Play.Find("Player"));
	}

	[Fact]
	public void APortalTakesTheWheelToAnotherTracksExitWithTheFlash()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level01);
		string first = ActiveTracks()[0];
		Hold(460, 200, 2.5f);
		Assert.Contains("NotificationText: Drive into the portal at the end of the road!", Play.Screen());
		// The portal's mark shows when it is near.
		Assert.True(Until(() => Text("TargetText") == "PORTAL", 20));
		Assert.True(Until(() => ActiveTracks()[0] != first, 10));
		Release();
		// The flash is on right after the switch and off half a second later.
		Assert.True(Play.Find("TeleportEffect").GetComponent<Image>().enabled);
		string second = ActiveTracks()[0];
		Assert.Single(ActiveTracks());
		List<float> gaps = new List<float>();
		// The wheel must land within 2 of one of the new track's Portal Exits.
		foreach (Transform exit in Play.Find("Tracks").transform.Find(second + "/Portal Exits"))
			gaps.Add(Vector3.Distance(exit.position, wheel.transform.position));
		Assert.Contains(gaps, gap => gap < 2f);
		Play.Wait(0.5f);
		Assert.False(Play.Find("TeleportEffect").GetComponent<Image>().enabled);
	}

	[Fact]
	public void EveryFourthTeleportChangesTheSkyAndTheLastExitsMarkTheLap()
	{
		Race(GlobalVariables.LevelsList.Level01);
		Material sky = RenderSettings.skybox;
		for (int i = 0; i < 3; i++)
			UsePortal();
		// Three teleports keep the same skybox material; the fourth changes it.
		Assert.Same(sky, RenderSettings.skybox);
		UsePortal();
		Assert.NotSame(sky, RenderSettings.skybox);

		GameController controller = Play.Find("GameController").GetComponent<GameController>();
		// Up to ten more teleports are allowed before the lap must be marked.
		for (int i = 0; i < 10 && !controller.lapCompleted; i++)
			UsePortal();
		Assert.True(controller.lapCompleted);
		Assert.Contains("Track Lap achieved!", Play.Screen());
		Assert.Equal(1f, Play.Find("LapCompleted").GetComponent<Image>().color.a);
		EndRun();
		// After the Level01 lap, the stored string has its first character set to 1.
		Assert.Equal("1000000000", PlayerPrefs.GetString("LapsCompleted"));
	}

	// Puts the wheel into the portal of the track it is on, and waits for the portal to take it to another.
	static void UsePortal()
	{
		string track = ActiveTracks()[0];
		// Puts the wheel at PortalTrigger. The track must change within 1 s, then half a second
		// passes before the next call.
		Play.Wheel().GetComponent<TeleportWheel>().TeleportPosition(Play.Find("PortalTrigger").transform);
		Assert.True(Until(() => ActiveTracks()[0] != track, 1));
		Play.Wait(0.5f);
	}

	[Fact]
	public void ADoorAndALiftTakeTheWheelAwayOnceItHasWaitedInside()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level02);
		string track = ActiveTracks()[0];
		// The door does not take the wheel at once. After 0.5 s it is still here, then within 6 s
		// IsTeleportedElsewhere sets with the flash, and once the track has changed the flag
		// clears.
		wheel.GetComponent<TeleportWheel>().TeleportPosition(Play.Find("DoorWormhole").transform);
		Play.Wait(0.5f);
		Assert.False(wheel.IsTeleportedElsewhere);
		Assert.True(Until(() => wheel.IsTeleportedElsewhere, 6));
		Assert.True(Play.Find("TeleportEffect").GetComponent<Image>().enabled);
		Assert.True(Until(() => ActiveTracks()[0] != track, 1.5f));
		Assert.False(wheel.IsTeleportedElsewhere);

		wheel = Race(GlobalVariables.LevelsList.Level02);
		// UpperRoad shows only once the lift has taken the wheel, after about a second. The wheel
		// reaches LiftTop within 1.5 s and stays within 0.1 of its height.
		Assert.Null(Play.Find("UpperRoad"));
		Transform top = Play.Find("LiftTop").transform;
		wheel.GetComponent<TeleportWheel>().TeleportPosition(Play.Find("Lift").transform);
		Play.Wait(1f);
		Assert.False(wheel.IsTeleportedElsewhere);
		Assert.True(Until(() => wheel.IsTeleportedElsewhere, 1));
		Assert.NotNull(Play.Find("UpperRoad"));
		Assert.True(Until(() => Vector3.Distance(wheel.transform.position, top.position) < 1f, 1.5f));
		Assert.False(wheel.IsTeleportedElsewhere);
		Play.Wait(1f);
		Assert.InRange(wheel.transform.position.y, top.position.y - 0.1f, top.position.y + 0.1f);
	}

	[Fact]
	public void RestoreGravityPiecesTurnTheWheelBackAlongTheRoadAndThePlatformCarriesIt()
	{
		Wheel wheel = Race(GlobalVariables.LevelsList.Level02);
		Transform t = wheel.transform;
		// A hold of 0 seconds leaves the pad pressed while the checks run; Release lifts it at the
		// end.
		Hold(460, 200, 0f);
		// A little to the right before the trigger, to the left before the pad: each turns the wheel back.
		foreach (Vector2 steer in new[] { new Vector2(100f, 900f), new Vector2(380f, 10f) })
		{
			// In each pair, x is the road z where steering starts and y is the touch x: 900 steers
			// right near z 100, and 10 steers left near z 380. The short steer leaves the heading
			// 3 to 15 degrees off, and 25 further on the pieces have turned it back to 0.
			Assert.True(Until(() => t.position.z > steer.x - 10f, 10));
			Hold(steer.y, 200, 0.1f);
			Hold(460, 200, 0f);
			Assert.InRange(Math.Abs(Yaw(t)), 3f, 15f);
			Assert.True(Until(() => t.position.z > steer.x + 25f, 3));
			Assert.Equal(0f, Yaw(t), 2);
		}
		Transform platform = Play.Find("Platform").transform;
		// On the platform, both the wheel and the main camera become its children.
		Assert.True(Until(() => t.parent == platform, 15));
		Assert.Equal(platform, Play.Find("Main Camera").transform.parent);
		// It slides on its own, and the wheel with it.
		float x = t.position.x, from = platform.position.x;
		Play.Wait(0.2f);
		Assert.True(Math.Abs(platform.position.x - from) > 0.3f);
		// The wheel moves with the platform's shift: a slide from 4.0 to 4.5 moves a wheel at x
		// 1.0 to 1.5.
		Assert.Equal(x + platform.position.x - from, t.position.x, 1);
		// The wheel leaves unparented and ends more than 20 ahead of the platform.
		Assert.True(Until(() => t.parent == null, 3));
		Assert.True(t.position.z > platform.position.z + 20f);
		Release();
	}

	// The heading, -180 to 180 degrees.
	static float Yaw(Transform t)
	{
		float y = t.rotation.eulerAngles.y;
		// eulerAngles runs from 0 to 360, so 350 becomes -10 and small turns either way sit near
		// 0.
		return y > 180f ? y - 360f : y;
	}

	/// <summary>
	/// Names of the active children of Tracks, in child order; the tests read the first one and
	/// expect a single entry.
	/// </summary>
	static List<string> ActiveTracks()
	{
		List<string> names = new List<string>();
		foreach (Transform track in Play.Find("Tracks").transform)
			if (track.gameObject.activeSelf)
				names.Add(track.name);
		return names;
	}
}
