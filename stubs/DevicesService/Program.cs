// Stand-in of the devices-online web service (deviceLog.php, deviceLoggingOff.php under /sw/dbsql/): a small working replacement.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("Tests")]

namespace DevicesService
{
	// Keeps the devices it has seen in memory; a device is online while it asked within the last OnlineSeconds and has not logged off.
	internal class Server
	{
		internal const string Path = "/sw/dbsql/";
		internal const double OnlineSeconds = 60;
		readonly HttpListener listener = new HttpListener();
		readonly string secret;
		readonly Dictionary<int, DateTime> lastAsk = new Dictionary<int, DateTime>();
		int lastId;

		internal Server(int port, string secret)
		{
			this.secret = secret;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		internal void Start()
		{
			listener.Start();
			Task.Run(Serve);
		}

		internal void Stop()
		{
			listener.Close();
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				int status;
				string body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["device_id"], context.Request.QueryString["hash"], out status);
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		// deviceLog.php answers OK-online-seen-id (a new device, id 0, gets its id); deviceLoggingOff.php answers OK.
		string Answer(string path, string deviceId, string hash, out int status)
		{
			status = 200;
			int id;
			if (path != Path + "deviceLog.php" && path != Path + "deviceLoggingOff.php")
			{
				status = 404;
				return "ERROR-page";
			}
			if (!int.TryParse(deviceId, out id) || id < 0)
			{
				status = 400;
				return "ERROR-device";
			}
			if (hash != Md5(id + secret))
			{
				status = 403;
				return "ERROR-hash";
			}
			lock (lastAsk)
			{
				if (path.EndsWith("deviceLoggingOff.php"))
				{
					lastAsk.Remove(id);
					return "OK";
				}
				if (id == 0)
					id = ++lastId;
				lastId = Math.Max(lastId, id);
				DateTime now = DateTime.UtcNow;
				lastAsk[id] = now;
				int online = 0;
				foreach (DateTime t in lastAsk.Values)
					if ((now - t).TotalSeconds < OnlineSeconds)
						online++;
				return "OK-" + online + "-" + lastId + "-" + id;
			}
		}

		static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}

	static class Program
	{
		static int Main(string[] args)
		{
			string secret = Environment.GetEnvironmentVariable("DEVICES_SECRET");
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port) || string.IsNullOrEmpty(secret))
			{
				Console.Error.WriteLine("usage: DEVICES_SECRET=<the game's secret key> DevicesService PORT");
				return 2;
			}
			Server server = new Server(port, secret);
			server.Start();
			Console.WriteLine("devices service on http://127.0.0.1:" + port + Server.Path + " (Ctrl+C stops it)");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
