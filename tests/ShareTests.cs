/*
 * Drives the game through the Play and Build helpers and checks sharing, immersive mode, vibration
 * and the frame counter, both in game state and in the "device:" lines written to the console. The
 * constructor sends Console.Out to a StringWriter so each test can search those lines, and Dispose
 * restores it and clears GAME_SCREEN. JpegSize reads the saved files' pixel sizes to check
 * scaling.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// Issue 9: sharing a screenshot or the records, and the phone's own calls. The phone's lines are read from the console.
public class ShareTests : IDisposable
{
	/// <summary>
	/// Kept so Dispose can put the real console back; xUnit builds a new instance per test, so each
	/// test starts with empty output.
	/// </summary>
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	public ShareTests()
	{
		// Must come before any Play call, because the device lines are written while the game
		// runs.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// Clears the screen size some tests set, so it cannot carry into a later test.
		Environment.SetEnvironmentVariable("GAME_SCREEN", null);
	}

	[Fact]
	public void ScreenshotShareFlashesWithoutTheUiAndSharesTheScreenScaledToAJpeg()
	{
		Environment.SetEnvironmentVariable("GAME_SCREEN", "1920x1080");
		Play.Race();
		string data = Application.persistentDataPath;
		Play.Do("tap PauseButton");
		ScreenshotShare share = Play.Find("Screenshot").GetComponent<ScreenshotShare>();
		Image button = share.GetComponent<Image>();
		Play.Do("tap Screenshot");
		// Waits at most 60 frames for the flash; if it never shows, the next assert fails instead
		// of the test hanging.
		for (int i = 0; i < 60 && !share.flashTexture.gameObject.activeSelf; i++)
			Play.Wait(0);
		Assert.True(share.flashTexture.gameObject.activeSelf);
		Assert.False(button.enabled || share.logoTexture.enabled || share.buttonIcon.enabled);
		Assert.False(share.popUpScreen.activeSelf || share.continueButton.activeSelf || share.menuButton.activeSelf);

		// By now the flash is over and the UI is back, with the loading icon up until the share
		// completes.
		Play.Wait(0.5f);
		Assert.False(share.flashTexture.gameObject.activeSelf);
		Assert.True(button.enabled && share.logoTexture.enabled && share.buttonIcon.enabled);
		Assert.True(share.popUpScreen.activeSelf && share.continueButton.activeSelf && share.menuButton.activeSelf);
		Assert.True(GlobalVariables.LoadingIcon.activeSelf);

		Play.Wait(1.5f);
		string file = Assert.Single(Directory.GetFiles(data, "*-screenshot.jpg"));
		// 1920x1080 times 2/3 gives 1280x720, so the longer side ends at 1280.
		Assert.Equal((1280, 720), JpegSize(File.ReadAllBytes(file)));
		Assert.Contains("device: android.net.Uri.parse(\"file://" + file + "\")", output.ToString());
		Assert.Contains("device: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(...))", output.ToString());
		Assert.False(GlobalVariables.LoadingIcon.activeSelf);
		Assert.False(GlobalVariables.loading);
	}

	[Fact]
	public void RecordsShareWritesItsOwnJpegAndSharesTheBestDistanceAndSpeed()
	{
		Environment.SetEnvironmentVariable("GAME_SCREEN", "720x1600");
		string data = Play.Menu();
		PlayerPrefs.SetFloat("MaxDistance", 1234.6f);
		PlayerPrefs.SetFloat("MaxSpeed", 123.456f);
		Play.Do("tap Stats");
		Play.Wait(0.5f);
		Play.Do("tap Share");
		Play.Wait(2);
		// 720x1600 times 0.8 gives 576x1280, again 1280 on the longer side.
		Assert.Equal((576, 1280), JpegSize(File.ReadAllBytes(Assert.Single(Directory.GetFiles(data, "*-scores.jpg")))));
		Assert.Empty(Directory.GetFiles(data, "*-screenshot.jpg"));
		// 1234.6 rounds to 1235 and 123.456 to 123.46; the \\n is a literal backslash-n in the
		// logged call.
		Assert.Contains("My best distance is 1235 m,\\nand I reached the speed of 123.46 Km/h!", output.ToString());
		Assert.Contains("createChooser(new android.content.Intent(), \"Share Your Records:\")", output.ToString());
	}

	[Fact]
	public void TheStartAndRegainedFocusAskForImmersiveMode()
	{
		Play.Menu();
		Assert.Contains("device: com.unity3d.player.UnityPlayer.currentActivity.ActivateImmersiveMode()", output.ToString());
		// Clearing the buffer means the next checks see only calls made after this point.
		output.GetStringBuilder().Clear();
		Engine.Focus(false);
		Assert.DoesNotContain("ImmersiveMode", output.ToString());
		Engine.Focus(true);
		Assert.Contains("device: com.unity3d.player.UnityPlayer.currentActivity.ActivateImmersiveMode()", output.ToString());
		Play.Race();
		output.GetStringBuilder().Clear();
		// Regaining focus during a race must ask again, not only on the menu.
		Engine.Focus(true);
		Assert.Contains("device: com.unity3d.player.UnityPlayer.currentActivity.ActivateImmersiveMode()", output.ToString());
	}

	[Fact]
	public void TestPlugInTogglesImmersiveMode()
	{
		Play.Menu();
		Play.Do("tap TestPlugIn");
		// Each tap switches the mode and the label names the call just made.
		Assert.Contains("TestPlugIn: DeactivateImmersiveMode / 720", Play.Screen());
		Assert.Contains("currentActivity.DeactivateImmersiveMode()", output.ToString());
		Play.Do("tap TestPlugIn");
		Assert.Contains("TestPlugIn: ActivateImmersiveMode / 720", Play.Screen());
		Assert.False(GlobalVariables.loading);
	}

	[Fact]
	public void AMineHitByTheWheelVibratesThePhone()
	{
		Play.Menu();
		GameObject wheel = Build.Go("Wheel", null, "Player");
		wheel.Add<SphereCollider>();
		wheel.Add<HealthControl>(h =>
		{
			h.healthLevelUI = Build.Ui("Health").Add<Image>();
			h.damageVisualPain = Build.Ui("Pain").Add<Image>();
		});
		// Starts above the mine and falls at 10 units per second so it lands within the one-second
		// wait.
		wheel.transform.position = new Vector3(0, 3, 0);
		wheel.Add<Rigidbody>().velocity = new Vector3(0, -10, 0);
		GameObject effect = Build.Go("Explosion", null, null, false);
		effect.Add<Renderer>(r => r.material = new Material("Explosion"));
		GameObject mine = Build.Go("Mine", null, null, false);
		mine.Add<Renderer>(r => r.material = new Material("Mine"));
		mine.Add<BoxCollider>();
		mine.Add<MineControl>(m => m.explosionEffect = effect);
		// Activated only after its collider and explosion effect are set.
		mine.SetActive(true);
		Play.Wait(1);
		Assert.Contains("device: vibrate", output.ToString());
		Assert.Equal(80, wheel.GetComponent<HealthControl>().Level);
	}

	[Fact]
	public void ShowFPSCountsTheFrames()
	{
		Play.Menu();
		// At a steady 60 frames per second all three readings agree.
		Assert.Contains("ShowFPS: FPS: 60 / Average: 60 / EOF Average: 60", Play.Screen());
	}

	// Width and height from a JPEG's frame header, after checking it starts and ends as a JPEG does.
	static (int, int) JpegSize(byte[] jpg)
	{
		// A JPEG must open with the FFD8 marker and close with FFD9.
		Assert.True(jpg[0] == 0xFF && jpg[1] == 0xD8 && jpg[^2] == 0xFF && jpg[^1] == 0xD9);
		int i = 2;
		// Each segment is FF, a type byte and a big-endian length that counts its own two bytes,
		// so i jumps 2 + length until a C0–C2 frame header.
		while (jpg[i] == 0xFF && (jpg[i + 1] < 0xC0 || jpg[i + 1] > 0xC2))
			i += 2 + (jpg[i + 2] << 8 | jpg[i + 3]);
		Assert.Equal(0xFF, jpg[i]);
		// After the marker come length (2), precision (1), height (2) and width (2), so height
		// sits at i+5 and width at i+7; the pair is returned as (width, height).
		return (jpg[i + 7] << 8 | jpg[i + 8], jpg[i + 5] << 8 | jpg[i + 6]);
	}
}
