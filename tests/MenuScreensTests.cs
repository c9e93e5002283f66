/*
 * Drives the menu's panels through Play's tap, slide, tilt and key commands, then checks their
 * screens, the PlayerPrefs keys they write, and that those values hold after a restart from stored
 * data. Tests that need records or flags set them through MenuWith before the menu comes up.
 * Others read values back after Play.Menu(data) starts again from the data Play.Menu returned.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuScreensTests
{
	/// <summary>
	/// Each panel change animates, so every tap waits half a second before the next lookup.
	/// </summary>
	static void Tap(string name)
	{
		Play.Do("tap " + name);
		Play.Wait(0.5f);
	}

	/// <summary>
	/// An absent object fails here rather than returning null, so gone objects are checked with
	/// Play.Find and Assert.Null instead.
	/// </summary>
	static string Text(string name) { return Play.Find(name).GetComponent<Text>().text; }

	// A fresh start on stored values, waited to the home menu.
	static string MenuWith(Action store)
	{
		string data = Play.Start();
		store();
		// Flushed before Play.Menu starts again from data, so that start reads the values just
		// set.
		PlayerPrefs.Flush();
		return Play.Menu(data);
	}

	/// <summary>
	/// In Touch steering there is no Calibrate button; Tilt brings it. Calibrating while the device
	/// reads 0.3 stores 0.3 as TiltCalibrationX.
	/// </summary>
	[Fact]
	public void ControlsStoreTheSteerPadAndSizeChoicesTheRaceReads()
	{
		string data = Play.Menu();
		GameObject multiplayer = Play.Find("Home").transform.Find("Multiplayer").gameObject;
		Tap("Controls");
		Assert.Equal("Touch", Text("SteerMode"));
		Assert.Null(Play.Find("Calibrate"));
		Tap("Steer");
		Assert.Equal("Tilt", Text("SteerMode"));
		Play.Do("tilt 0.3");
		Tap("Calibrate");
		Tap("Pad");
		Assert.Equal("Advanced", Text("PadMode"));
		Assert.StartsWith("The buttons are above and below", Text("PadDescription"));

		// A slide to 0.97 reads back as 1, so sizes below 1 are not kept. For about three seconds
		// the Joypad preview shows at the chosen scale in place of the Multiplayer button.
		Play.Do("slide JoypadSize 0.97");
		Assert.Equal(1f, Play.Find("JoypadSize").GetComponent<Slider>().value);
		Play.Do("slide JoypadSize 1.3");
		Assert.Equal(1.3f, Play.Find("Joypad").transform.localScale.x);
		Assert.False(multiplayer.activeSelf);
		Play.Wait(3);
		Assert.Null(Play.Find("Joypad"));
		Assert.True(multiplayer.activeSelf);
		// Escape leaves the panel before the restart, so the checks cover what was stored on
		// leaving.
		Play.Do("key escape");

		// They hold at the next start, in the panel too.
		Play.Menu(data);
		Tap("Controls");
		Assert.True(PlayerPrefs.GetBool("SteerTilt"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("TiltCalibrationX"));
		Assert.True(PlayerPrefs.GetBool("AdvancedControls"));
		Assert.Contains("JoypadSize: 1.3\n", Play.Screen());
		Assert.Equal(1.3f, PlayerPrefs.GetFloat("JoypadSize"));
	}

	/// <summary>
	/// A soundtrack volume of 0 stops the music, and a later nonzero value starts it again. The
	/// effects and engine sliders each play their own sound while moved.
	/// </summary>
	[Fact]
	public void SoundsSlidersSetTheVolumesFlushedOnLeaving()
	{
		string data = Play.Menu();
		AudioSource music = Play.Find("GameController").audio, click = Play.Find("SoundClick").audio;
		Tap("Sounds");
		Play.Do("slide SoundtrackVolume 0");
		Assert.False(music.isPlaying);
		Play.Do("slide SoundtrackVolume 0.4");
		Assert.True(music.isPlaying);
		Assert.Equal(0.4f, music.volume);
		Play.Do("slide EffectsVolume 0.5");
		Assert.Equal(0.5f, click.volume);
		Assert.True(Play.Find("EffectsVolume").audio.isPlaying);
		Play.Do("slide EngineVolume 0.3");
		Assert.True(Play.Find("EngineVolume").audio.isPlaying);
		Play.Do("key escape");

		Play.Menu(data);
		Tap("Sounds");
		Assert.Contains("SoundtrackVolume: 0.4\nEffectsVolume: 0.5\nEngineVolume: 0.3\n", Play.Screen());
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("SoundtrackVolume"));
		// The effects slider is stored under SFXVolume, read here with a default of 1.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFXVolume", 1));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("EngineVolume"));
	}

	[Fact]
	public void StatsAndHomeShowTheStoredRecords()
	{
		// Records are cut, not rounded: 3456.7 m shows as 3456 m, 123.456 Km/h as 123.45, 12345 m
		// as 12.3 Km and 12.345 s as 12.34s. PlayerExpLevel 2 is Apprentice, whose next step asks
		// for a run over 9 Km and 21 Km in total.
		MenuWith(() =>
		{
			PlayerPrefs.SetFloat("MaxDistance", 3456.7f);
			PlayerPrefs.SetFloat("MaxSpeed", 123.456f);
			PlayerPrefs.SetFloat("TotalDistance", 12345f);
			PlayerPrefs.SetFloat("SecondsOver100Kmh", 12.345f);
			PlayerPrefs.SetInt("MultiplayerPoints", 7);
			PlayerPrefs.SetInt("PlayerExpLevel", 2);
		});
		Assert.Contains("ExperienceLevel: Apprentice\nRecordDistance: 3456 m\n", Play.Screen());
		Tap("Stats");
		Assert.Contains("PlayerLevel: Apprentice\nNextLevel: Next Level Up: Run more than 9 Km / Total Distance at least: 21 Km\n"
			+ "BestDistance: Best Distance: 3456 m\nBestSpeed: Best Speed: 123.45 Km/h\nTotalDistance: Total: 12.3 Km\n"
			+ "TimeOver100: Over 100 Km/h: 12.34s\nMultiplayerPoints: Multiplayer Points: 7\n", Play.Screen());

		// Changed while the panel is open; reopening Stats reads it again, and level 10 shows God
		// with no next step.
		PlayerPrefs.SetInt("PlayerExpLevel", 10);
		Play.Do("key escape");
		Tap("Stats");
		Assert.Equal("God", Text("PlayerLevel"));
		Assert.Equal("Gongratulations!\nYou rule the game!", Text("NextLevel"));
	}

	[Fact]
	public void EachGadgetButtonDescribesItsGadget()
	{
		Play.Menu();
		Tap("Gadgets");
		Tap("Lasers");
		Assert.Equal("<b>Lasers\nSlots required</b>: 3\nShoot at the enemies and disable them.\n<b>Use</b>: Press the Fire Button.", Text("GadgetDescription"));
		Tap("PortalM");
		Assert.EndsWith("Slots required</b>: 2\nIt telerports you when you need it.\n<b>Use</b>: Press the Gadget Button.", Text("GadgetDescription"));
		Tap("Health");
		Assert.EndsWith("can't be stored.\n<b>Use</b>: Automatic.", Text("GadgetDescription"));
	}

	[Fact]
	public void LevelsShowLicenseLocksAndBadgesAndAnOpenLevelStartsTheGame()
	{
		// With this UnlimitedSpeed value stored, Level01's unlimited badge shows fully opaque
		// while its laps badge stays dim at 0.3 alpha.
		MenuWith(() => PlayerPrefs.SetString("UnlimitedSpeed", "1000000000"));
		// The Game scene is the race's: here only its loading is looked at.
		Engine.scenes["Game"] = () => { };
		Tap("Levels");
		Assert.Equal("Get License", Text("TutorialText"));
		Assert.Equal(1f, Play.Find("Level01Unlimited").GetComponent<Image>().color.a);
		Assert.Equal(0.3f, Play.Find("Level01Laps").GetComponent<Image>().color.a);
		Assert.Contains(", Level02 (locked),", Play.Screen());
		Assert.Null(Play.Find("Level02Laps"));
		// Set to Tutorial as a marker: tapping the locked Level02 leaves it unchanged and starts
		// no splash.
		GlobalVariables.levelLoaded = GlobalVariables.LevelsList.Tutorial;
		Tap("Level02");
		Assert.Null(Play.Find("SplashScreen(Clone)"));
		Assert.Equal(GlobalVariables.LevelsList.Tutorial, GlobalVariables.levelLoaded);

		Tap("Level01");
		Assert.Equal(GlobalVariables.LevelsList.Level01, GlobalVariables.levelLoaded);
		Assert.NotNull(Play.Find("SplashScreen(Clone)"));
		// The splash comes first. Game loads only after about three seconds, with the splash image
		// fully opaque over the switch.
		Assert.Equal("Menu", Engine.loadedScene);
		Play.Wait(3);
		Assert.Equal("Game", Engine.loadedScene);
		Assert.Equal(1f, Play.Find("SplashScreen(Clone)").transform.Find("Image").GetComponent<SpriteRenderer>().color.a);
	}

	/// <summary>
	/// With nothing stored, the panel shows Get License and locks Level02. The values change while
	/// the panel is open, so only a reopening can show them.
	/// </summary>
	[Fact]
	public void LevelsReadTheTutorialAndTheExperienceAgainWhenReopened()
	{
		Play.Menu();
		Tap("Levels");
		PlayerPrefs.SetBool("TutorialDone", true);
		PlayerPrefs.SetInt("PlayerExpLevel", 1);
		Play.Do("key escape");
		Tap("Levels");
		Assert.Equal("Tutorial", Text("TutorialText"));
		Assert.DoesNotContain("Level02 (locked)", Play.Screen());
		Assert.NotNull(Play.Find("Level02Laps"));
	}

	/// <summary>
	/// Opening a URL prints a device line to the console, so Console.Out is swapped for a
	/// StringWriter. The finally block restores it even if a tap throws.
	/// </summary>
	[Fact]
	public void InfoButtonsOpenTheStoreAndTheMail()
	{
		Play.Menu();
		Tap("Info");
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Play.Do("tap Rate");
			Play.Do("tap Email");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Matches(@"^device: open URL market://details\?id=\S+\ndevice: open URL mailto:\S+@\S+\n$", output.ToString());
	}

	[Fact]
	public void TheMenuCameraTurnsHalfADegreeASecond()
	{
		Play.Menu();
		Transform camera = Play.Find("Main Camera").transform;
		float start = camera.eulerAngles.y;
		Play.Wait(10);
		// Half a degree a second for 10 s is 5 degrees. Adding 360 before the modulo keeps the
		// difference positive across the wrap: from 358 to 3 gives 5.
		Assert.Equal(5f, (camera.eulerAngles.y - start + 360f) % 360f, 2);
	}
}
