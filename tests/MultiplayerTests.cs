using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
		// The host's port is the game's own: one pair of phones at a time on this machine, whichever test run it is.
		readonly FileStream port;

		internal OtherPhone(string rooms, string commands)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (port == null)
				try
				{
					port = new FileStream(Path.Combine(Path.GetTempPath(), "wheel-game-25780.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				catch (IOException) when (clock.Elapsed.TotalMinutes < 5)
				{
					Thread.Sleep(200);
				}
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

		// Asks for its screen, once the last one has come, until it shows the text; this phone plays meanwhile.
		internal void Shows(string text)
		{
			int from, asked = -1;
			lock (output)
				from = output.Length;
			Until(() =>
			{
				lock (output)
				{
					if (output.ToString(from, output.Length - from).Contains(text))
						return true;
					if (output.Length > asked)
					{
						asked = output.Length;
						Do("screen");
					}
					return false;
				}
			});
		}

		public void Dispose()
		{
			Do("quit");
			if (!process.WaitForExit(5000))
				process.Kill();
			port.Dispose();
		}
	}

	// Plays this phone frame by frame, in about real time, until the condition holds.
	static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out on:\n" + Play.Screen());
			Thread.Sleep(10);
			Play.Wait(0);
		}
	}

	static bool Shows(string text) { return Play.Screen().Contains(text); }

	// Rooms are listed under the name that NetworkManager registers with.
	static readonly string gameName = (string)typeof(NetworkManager).GetField("gameName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new NetworkManager());

	// A room registered as another host would, at a port where nobody listens.
	void Room(string name, int players)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		File.WriteAllLines(Path.Combine(rooms, name + ".room"), new[] { gameName, name, "127.0.0.1", port.ToString(), players.ToString(), "1" });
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
		Until(() => Play.Find("Other Player") != null);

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
		Play.Wait(1);
		Play.Do("tap Refresh");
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
		Room("Full", 1);
		for (int i = 1; i <= 6; i++)
			Room("Open" + i, 0);
		Play.Menu();
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		string screen = Play.Screen();
		Assert.Contains("RoomName: Open1\nRoomName: Open2\nRoomName: Open3\nRoomName: Open4\nRoomName: Open5\n", screen);
		Assert.DoesNotContain("Full", screen);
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

	// Bob (this phone) joins Ann's room (the other phone, which does the commands first) and both start the race.
	void Race(string annFirst = "")
	{
		other = new OtherPhone(rooms, "wait 4; " + annFirst + "tap Multiplayer; wait 1; type PlayerName Ann; tap Create; wait 1; tap Start");
		Play.Menu();
		other.Shows("Waiting for a player to join in...");
		Play.Do("tap Multiplayer");
		Play.Wait(1);
		Play.Do("type PlayerName Bob");
		Until(() => Shows("RoomName: Ann"));
		Play.Do("tap Room1");
		other.Shows("<b>Bob</b> has connected!");
		other.Do("tap Play");
		Until(() => Shows("<b>Ann</b> is ready!"));
		Play.Do("tap Play");
		Until(() => Play.Find("CountDownText") != null && Play.Find("CountDownText").GetComponent<Text>().text == "GO!!!");
	}

	[Fact]
	public void TheRivalsSeeEachOtherAndTheFirstWhoseRunEndsLoses()
	{
		Race("tap Controls; wait 1; tap Steer; wait 1; key escape; wait 1; ");
		Transform ann = Play.Find("Other Player").transform;
		Assert.Equal(2, Engine.objects.FindAll(go => go.activeInHierarchy && go.GetComponent<MultiplayerGadgetsControl>() != null).Count);
		Play.Wait(0.2f);
		Assert.True(Play.Find("RivalMark").transform.localPosition.x > 0.5f);
		Vector3 start = ann.position;
		other.Do("tilt 1; touch 460 200 8");
		Until(() => Vector3.Distance(ann.position, start) > 20);
		Until(() => Shows("NotificationText: Ann lost, you got half of his distance!"));
		other.Shows("You LOSE! / Half of your distance goes to Bob.");
		other.Do("tap Follow");
		other.Shows("buttons: Back");
		UnityEngine.Input.TouchDown(0, new Vector2(460, 200));
		Play.Wait(2);
		UnityEngine.Input.TouchDown(0, new Vector2(900, 200));
		Until(() => Shows("PauseMessage: You WIN!"));
		UnityEngine.Input.TouchUp(0);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("MultiplayerWon"));
		Assert.True(PreviewLabs.PlayerPrefs.GetInt("MultiplayerPoints") > 0);
		other.Shows("NotificationText: Bob lost.");

		// Both ask to restart: the race starts again; then Ann's game goes away.
		Play.Do("tap Restart");
		Until(() => Shows("PauseMessage: Waiting Ann to start the game..."));
		other.Do("tap Restart");
		Until(() => Play.Find("CountDownText") != null && Play.Find("CountDownText").GetComponent<Text>().text == "GO!!!");
		other.Dispose();
		other = null;
		Until(() => Shows("PauseMessage: Connection lost."));
	}

	[Fact]
	public void AGadgetTakenByOneGoesForBothTheRivalsLasersShowAndAbandonGivesTheDistance()
	{
		Race();
		GameObject[] gadgets = Engine.objects.FindAll(go => go.GetComponent<MultiplayerGadgetsControl>() != null).ToArray();
		other.Do("touch 460 200 20");
		Until(() => Array.TrueForAll(gadgets, g => g == null || !g.transform.Find("GadgetPoint").gameObject.activeSelf));
		Transform ann = Play.Find("Other Player").transform;
		Until(() => ann.Find("Laser(Clone)") != null);
		other.Shows("Counter: 10");
		Play.Do("tap PauseButton");
		Play.Do("tap Abandon");
		other.Shows("NotificationText: Bob abandoned, you got his distance!");
		Until(() => Engine.loadedScene == "Menu");
	}

	// The rival's unload arrives while its load still waits for the doors to open.
	[Fact]
	public void TheRivalsLasersUnloadedBeforeTheyCameOutStayInAndTheDoorsClose()
	{
		Race();
		OtherPlayerGadgets ann = Play.Find("Other Player").GetComponent<OtherPlayerGadgets>();
		ann.LoadLasers();
		ann.UnloadLasers();
		Play.Wait(3);
		Assert.Null(ann.transform.Find("Laser(Clone)"));
		Assert.Equal(WheelDoorsControl.DoorStates.Closed, ann.wheelDoorsControl.DoorState);
	}

	// The circuit's end lifts the wheel back to its start; were it a portal, the frame would never end (the only track
	// loaded has no exit to give), so the frames run on a task that must finish in time.
	[Fact]
	public async Task AWheelAtTheEndOfTheCircuitIsBackAtItsStartAndRacesOn()
	{
		Race();
		Transform wheel = Play.Find("Player").transform;
		wheel.position = new Vector3(wheel.position.x, 1f, GameScene.RoadLength - 160f);
		UnityEngine.Input.TouchDown(0, new Vector2(460, 200));
		await Task.Run(() => Until(() => wheel.position.z < 10f)).WaitAsync(TimeSpan.FromSeconds(60));
		Until(() => wheel.position.z > 50f && !Shows("Speed: 0\n"));
		UnityEngine.Input.TouchUp(0);
		Assert.NotNull(Play.Find("Track01"));
	}
}
