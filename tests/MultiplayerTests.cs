using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The two-player game: this process is one phone, the example run as a child process is the other; the rooms live in a
// master server folder of the test's own.
public class MultiplayerTests : IDisposable
{
	readonly string rooms = Directory.CreateTempSubdirectory("wheel-rooms-").FullName;
	OtherPhone other;

	public MultiplayerTests()
	{
		Environment.SetEnvironmentVariable("MASTER_SERVER_DIR", rooms);
	}

	public void Dispose()
	{
		other?.Dispose();
		Environment.SetEnvironmentVariable("MASTER_SERVER_DIR", null);
		Environment.SetEnvironmentVariable("GAME_INTERNET", null);
	}

	// The other phone: the example in a child process, played through its standard input.
	sealed class OtherPhone : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();

		internal OtherPhone(string rooms, string commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true
			};
			start.Environment["GAME_DATA"] = Directory.CreateTempSubdirectory("wheel-other-").FullName;
			start.Environment["MASTER_SERVER_DIR"] = rooms;
			start.Environment["GAME_INTERNET"] = "wifi";
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			Do(commands);
		}

		internal void Do(string commands)
		{
			process.StandardInput.WriteLine(commands.Replace("; ", "\n"));
		}

		// Asks for its screen until it shows the text, playing this phone's frames meanwhile.
		internal void Shows(string text)
		{
			int from;
			lock (output)
				from = output.Length;
			Until(() =>
			{
				Do("screen");
				Thread.Sleep(100);
				lock (output)
					return output.ToString(from, output.Length - from).Contains(text);
			});
		}

		public void Dispose()
		{
			Do("quit");
			if (!process.WaitForExit(5000))
				process.Kill();
		}
	}

	// Plays this phone frame by frame, in about real time, until the condition holds.
	static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out");
			Thread.Sleep(10);
			Play.Wait(0);
		}
	}

	static bool Shows(string text) { return Play.Screen().Contains(text); }

	// A room registered as another host would, at a port where nobody listens.
	void Room(string name, int players)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		File.WriteAllLines(Path.Combine(rooms, name + ".room"), new[] { "SpeedyWheel_Networking_1", name, "127.0.0.1", port.ToString(), players.ToString(), "1" });
	}

	[Fact]
	public void TwoPlayersMeetInARoomAndTheHostStartsTheRace()
	{
		other = new OtherPhone(rooms, "wait 4; tap Multiplayer; wait 1; type PlayerName Ann; tap Create; wait 1; tap Start; wait 1; tap Red; wait 1; tap CircuitB");
		string data = Play.Menu();
		other.Shows("Waiting for a player to join in...");
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		Play.Do("type PlayerName Bob");
		Until(() => Shows("RoomName: Ann"));
		Play.Do("tap Room1");
		Until(() => Shows("Message: Connected! / Waiting <b>Ann</b> to start up the game."));
		other.Shows("<b>Bob</b> has connected!");
		Until(() => Shows("Sky: Red\nTrack: CircuitB\n"));
		other.Do("tap Play");
		Until(() => Shows("Message: <b>Ann</b> is ready! / Let's play!"));
		Play.Do("tap Play");
		Play.Wait(1);
		Assert.Equal(GlobalVariables.LevelsList.Multiplayer, GlobalVariables.levelLoaded);

		Play.Menu(data);
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		Assert.Equal("Bob", Play.Find("PlayerName").GetComponent<InputField>().text);
	}

	[Fact]
	public void LeavingAndClosingTheRoomReachTheOtherPlayer()
	{
		other = new OtherPhone(rooms, "wait 4; tap Multiplayer; wait 1; type PlayerName Ann; tap Create; wait 1; tap Start");
		Play.Menu();
		other.Shows("Waiting for a player to join in...");
		Play.Do("tap Multiplayer");
		Until(() => Shows("RoomName: Ann"));
		Play.Do("tap Room1");
		Until(() => Shows("Connected!"));
		Play.Do("tap Leave");
		other.Shows("has disconnected! :-( / Waiting for a new player to join in...");
		Until(() => Shows("RoomName: Ann"));
		Play.Do("tap Room1");
		Until(() => Shows("Connected!"));
		other.Do("tap Close");
		Until(() => Shows("Message: The server has disconnected! :-("));
		Play.Do("tap Refresh");
		Until(() => Shows("There are no rooms available in the server."));
		other.Shows("Message: Create a new room and select the options that you prefer:");
	}

	[Fact]
	public void TheListShowsFiveOpenRoomsAndSaysWhenOneCannotBeJoined()
	{
		Room("Taken", 1);
		for (int i = 1; i <= 6; i++)
			Room("Open" + i, 0);
		Play.Menu();
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		string screen = Play.Screen();
		Assert.Contains("RoomName: Open1\nRoomName: Open2\nRoomName: Open3\nRoomName: Open4\nRoomName: Open5\n", screen);
		Assert.DoesNotContain("Taken", screen);
		Assert.DoesNotContain("Open6", screen);
		Play.Do("tap Room2");
		Until(() => Shows("Message: Impossible to connect to <b>Open2</b>."));
	}

	[Fact]
	public void WithoutWifiNoRoomIsJoinedOrCreated()
	{
		Room("Ann", 0);
		Environment.SetEnvironmentVariable("GAME_INTERNET", "none");
		Play.Menu();
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		Assert.Contains("Message: No internet connection\n", Play.Screen());
		Play.Do("tap Create");
		Play.Wait(0.5f);
		Play.Do("tap Start");
		Play.Wait(1);
		Assert.Contains("Message: No internet connection.\n", Play.Screen());

		Environment.SetEnvironmentVariable("GAME_INTERNET", "carrier");
		Play.Do("tap Start");
		Play.Wait(1);
		Assert.Contains("Message: To set up a room you need a wifi connection.\n", Play.Screen());
		Play.Do("tap Chat");
		Play.Wait(0.5f);
		Assert.Contains("Title: Chat\n", Play.Screen());
		Play.Do("tap Rooms");
		Play.Wait(1);
		Play.Do("tap Room1");
		Play.Wait(0.5f);
		Assert.Contains("Message: To join a room you need a wifi connection.\n", Play.Screen());
	}
}
