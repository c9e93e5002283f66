// Test helper: starts the game as the example does, with its own preferences folder, and plays it without real-time pacing.
using System;
using System.IO;
using UnityEngine;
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
}
