/*
 * Runs the menu's device counter against a DevicesService.Server hosted in the test process. The
 * constructor reserves a free loopback port, points DEVICES_URL at it and captures the console;
 * Dispose stops the server and undoes all of this. Serve must come after Play.Start, because it
 * reads the private secretKey from the running DevicesOnline component and starts the server with
 * that key. Other then signs requests as a second phone using the same key. Until alternates real
 * sleeps with zero-second game waits, because the service answers on its own thread and in real
 * time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The devices-online counter of the menu against the service replacement, run in-process on a free loopback port.
public class DevicesTests : IDisposable
{
	static readonly HttpClient http = new HttpClient();
	readonly int port;
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();
	DevicesService.Server service;
	string secret;

	public DevicesTests()
	{
		// Binding to port 0 lets the system pick a free port; the listener is stopped at once so
		// that the service can take the port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Environment.SetEnvironmentVariable("DEVICES_URL", "http://127.0.0.1:" + port + "/sw/dbsql/");
		// Captured so that a test can look for the game's "log: Error: " line.
		Console.SetOut(log);
	}

	public void Dispose()
	{
		// Null when a test never called Serve.
		service?.Stop();
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("DEVICES_URL", null);
		Environment.SetEnvironmentVariable("GAME_INTERNET", null);
	}

	static DevicesOnline Counter() { return Play.Find("DevicesOnline").GetComponent<DevicesOnline>(); }

	// Starts the service with the game's secret (after Play.Start).
	void Serve()
	{
		secret = (string)typeof(DevicesOnline).GetField("secretKey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Counter());
		service = new DevicesService.Server(port, secret);
		service.Start();
	}

	// Another phone asking the service.
	string Other(string page = "deviceLog.php", int id = 0)
	{
		// The hash is the lowercase hex MD5 of the id text followed by the secret; for id 5, that
		// is the digest of "5" plus the secret.
		string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(id + secret))).ToLowerInvariant();
		return http.GetStringAsync("http://127.0.0.1:" + port + "/sw/dbsql/" + page + "?device_id=" + id + "&hash=" + hash).Result;
	}

	static bool Shows(int devices) { return Play.Screen().Contains("DevicesOnline: " + devices + "\n"); }

	// Plays frame by frame until the condition holds: the service answers in real time.
	static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			// Fails the test after 10 s of real time, whatever the game clock shows.
			Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
			Thread.Sleep(10);
			Play.Wait(0);
		}
	}

	[Fact]
	public void TheMenuShowsHowManyDevicesAreOnline()
	{
		Play.Start();
		Serve();
		Other();
		// Two devices: the game's own and the one Other stands for.
		Until(() => Shows(2));
	}

	[Fact]
	public void ANewDeviceGetsAndStoresItsId()
	{
		string data = Play.Start();
		Serve();
		Other();
		Until(() => PlayerPrefs.GetInt("DeviceId", 0) == 2);
		// Restarts with the same saved data. The count stays at 2, so the stored DeviceId is
		// reused rather than replaced by a new one, and the next other device's answer ends in -3.
		Play.Start(data);
		Until(() => Shows(2));
		Assert.EndsWith("-3", Other());
	}

	[Fact]
	public void OnTheMenuItAsksAgainEvery20Seconds()
	{
		Play.Start();
		Serve();
		Until(() => Shows(1));
		Other();
		// 19 s after the last answer the screen still shows 1; the next 1.5 s crosses the
		// 20-second mark.
		Play.Wait(19);
		Assert.True(Shows(1));
		Play.Wait(1.5f);
		Until(() => Shows(2));
	}

	[Fact]
	public void WithAnErrorOrNoInternetItAsksAgainLater()
	{
		Play.Start();
		// No service is running yet, so the first request fails and logs an error.
		Until(() => log.ToString().Contains("log: Error: "));
		Environment.SetEnvironmentVariable("GAME_INTERNET", "none");
		Serve();
		// The service is up, but with GAME_INTERNET set to none the retry 20 s later does not
		// reach it. Once wifi is back, nothing shows for 19 s, and the following retry brings the
		// count.
		Play.Wait(20.5f);
		Environment.SetEnvironmentVariable("GAME_INTERNET", "wifi");
		Play.Wait(19);
		Assert.DoesNotContain("DevicesOnline:", Play.Screen());
		Play.Wait(1.5f);
		Until(() => Shows(1));
	}

	[Fact]
	public void QuittingLogsTheDeviceOff()
	{
		Play.Start();
		Serve();
		Other();
		Until(() => Shows(2));
		Play.Wait(5);
		// Escape opens the menu that holds the Quit button.
		Play.Do("key escape");
		Play.Do("tap Quit");
		Play.Wait(5);
		Assert.True(Engine.quitRequested);
		Assert.Equal("OK-1-2-1", Other("deviceLog.php", 1));
	}

	[Fact]
	public void RefreshAsksAtOnce()
	{
		Play.Start();
		Serve();
		Until(() => Shows(1));
		Other();
		float asked = Time.time;
		Counter().Refresh();
		Until(() => Shows(2));
		// Time.time is game time: the answer came well before the next 20-second request.
		Assert.True(Time.time - asked < 10);
	}
}
