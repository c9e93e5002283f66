// Test helper: starts the game as the example does, with its own preferences folder, and plays it without real-time pacing;
// races a level, reads the screen and holds a finger on it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// A fresh start with an empty GAME_DATA folder (or the given one, to start again on the same data).
	internal static string Start(string data = null)
	{
		data ??= Path.Combine(Path.GetTempPath(), "wheel-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		Player.realTime = false;
		Game.Start();
		return data;
	}

	// Starts and waits for the splash to fade out on the home menu.
	internal static string Menu(string data = null)
	{
		data = Start(data);
		Wait(5);
		return data;
	}

	internal static void Wait(float seconds) { Player.Wait(seconds); }

	internal static void Do(string command) { Player.Execute(command); }

	internal static string Screen() { return Player.Screen(); }

	internal static GameObject Find(string name) { return GameObject.Find(name); }

	// Starts a level from the menu, as its level button does, and waits for the countdown's GO!!!.
	internal static Wheel Race(GlobalVariables.LevelsList level = GlobalVariables.LevelsList.Level01, Action prefs = null)
	{
		Menu();
		prefs?.Invoke();
		GlobalVariables.levelLoaded = level;
		Find("GameController").GetComponent<MenuController>().SetGameState(GlobalVariables.GameStates.Play);
		Assert.True(Until(() => Text("CountDownText") == "GO!!!", 15));
		return Wheel();
	}

	internal static Wheel Wheel() { return Find("Player").GetComponent<Wheel>(); }

	// The object at the path (a name, or a name and its child's) when it is on the screen.
	internal static GameObject Shown(string path)
	{
		string[] names = path.Split('/');
		GameObject go = Find(names[0]);
		Transform t = go && names.Length > 1 ? go.transform.Find(names[1]) : go ? go.transform : null;
		return t && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	internal static string Text(string path)
	{
		GameObject go = Shown(path);
		return go ? go.GetComponent<Text>().text : null;
	}

	// Frame by frame until done, at most the given seconds.
	internal static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += Player.FrameTime)
			Wait(Player.FrameTime);
		return done();
	}

	// A finger held on the pixel for the given seconds (a frame by default), still down afterwards.
	internal static void Hold(float x, float y, float seconds = 0)
	{
		Input.TouchDown(0, new Vector2(x, y));
		Wait(seconds);
	}

	internal static void Release()
	{
		Input.TouchUp(0);
		Wait(Player.FrameTime);
	}
}
