// Stand-in of the engine's legacy networking (Network, NetworkView and RPCs, Network.Instantiate, the connection messages) over TCP between processes on 127.0.0.1, and of the master server as a folder of room files.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkConnectionError
	{
	}

	public enum NetworkDisconnection
	{
		LostConnection = 20
	}

	/// <summary>
	/// Only two of Unity's modes exist here. All, OthersBuffered and AllBuffered are not defined.
	/// </summary>
	public enum RPCMode
	{
		Server = 0,
		Others = 1
	}

	/// <summary>
	/// Unity's RegistrationFailedGameType, value 1, has no member here.
	/// </summary>
	public enum MasterServerEvent
	{
		RegistrationFailedGameName = 0,
		RegistrationFailedNoServer = 2,
		RegistrationSucceeded = 3,
		HostListReceived = 4
	}

	public struct NetworkPlayer
	{
		// 0 is the server, clients count from 1.
		internal int id;

		public string ipAddress { get; internal set; }

		public int port { get; internal set; }
	}

	public sealed class HostData
	{
		internal string gameType;
		/// <summary>
		/// ip is a single internal string here, whereas Unity's HostData.ip is a public string
		/// array.
		/// </summary>
		internal string ip;
		internal int port;

		internal HostData()
		{
		}

		public string gameName { get; set; }

		public int connectedPlayers { get; set; }

		public int playerLimit { get; set; }
	}

	// One TCP link to the other side: each message is written whole, read on a thread of its own and queued for the frame.
	internal sealed class NetworkLink
	{
		internal const byte Welcome = 0, Full = 1, Rpc = 2, Instantiate = 3, Bye = 4;

		internal readonly TcpClient tcp;
		internal NetworkPlayer player;
		internal bool closed;
		internal bool bye;

		internal NetworkLink(TcpClient tcp)
		{
			this.tcp = tcp;
			tcp.NoDelay = true;
		}

		// A message: its kind, then its values (int, float, bool, string, Vector3, Quaternion), each with a type byte.
		internal void Send(byte kind, params object[] values)
		{
			MemoryStream buffer = new MemoryStream();
			BinaryWriter w = new BinaryWriter(buffer);
			w.Write(kind);
			w.Write((byte)values.Length);
			foreach (object v in values)
				Write(w, v);
			try
			{
				lock (this)
					tcp.GetStream().Write(buffer.GetBuffer(), 0, (int)buffer.Length);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				// The reader reports the lost link.
			}
		}

		static void Write(BinaryWriter w, object v)
		{
			switch (v)
			{
				case int i:
					w.Write((byte)0);
					w.Write(i);
					break;
				case float f:
					w.Write((byte)1);
					w.Write(f);
					break;
				case bool b:
					w.Write((byte)2);
					w.Write(b);
					break;
				case string s:
					w.Write((byte)3);
					w.Write(s);
					break;
				case Vector3 p:
					w.Write((byte)4);
					w.Write(p.x);
					w.Write(p.y);
					w.Write(p.z);
					break;
				case Quaternion q:
					w.Write((byte)5);
					w.Write(q.x);
					w.Write(q.y);
					w.Write(q.z);
					w.Write(q.w);
					break;
				default:
					throw new ArgumentException("The network cannot send a " + (v == null ? "null" : v.GetType().Name) + " argument");
			}
		}

		static object Read(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 0: return r.ReadInt32();
				case 1: return r.ReadSingle();
				case 2: return r.ReadBoolean();
				case 3: return r.ReadString();
				case 4: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 5: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				default: throw new IOException("unknown value type");
			}
		}

		// Runs on the link's thread: queues each message, then the end of the link.
		internal void Receive()
		{
			try
			{
				BinaryReader r = new BinaryReader(tcp.GetStream());
				while (true)
				{
					byte kind = r.ReadByte();
					object[] values = new object[r.ReadByte()];
					for (int i = 0; i < values.Length; i++)
						values[i] = Read(r);
					Network.events.Enqueue(() => Network.Received(this, kind, values));
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException || e is SocketException)
			{
			}
			Network.events.Enqueue(() => Network.Ended(this));
		}

		internal void Close()
		{
			closed = true;
			try
			{
				tcp.Client?.Shutdown(SocketShutdown.Both);
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
			}
			tcp.Close();
		}
	}

	public static class Network
	{
		// Unity's values of the codes that have no name in the scripts' surface.
		const NetworkConnectionError NoError = 0;
		const NetworkConnectionError CreateSocketOrThreadFailure = (NetworkConnectionError)(-2);
		const NetworkConnectionError ConnectionFailed = (NetworkConnectionError)15;
		const NetworkConnectionError TooManyConnectedPlayers = (NetworkConnectionError)18;
		const NetworkDisconnection Disconnected = (NetworkDisconnection)21;
		const int ViewIDsPerPlayer = 100000;

		// What the links' threads report, run on the main thread at the start of each frame.
		internal static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
		static TcpListener listener;
		static readonly List<NetworkLink> clients = new List<NetworkLink>();
		static NetworkLink server;
		internal static int maxConnections;
		static int lastPlayer;
		static int localPlayer;
		static int lastViewID;
		static bool closing;
		internal static int listenPort;

		public static bool isServer { get; internal set; }

		public static bool isClient { get; internal set; }

		internal static void Step()
		{
			while (events.TryDequeue(out Action e))
				e();
		}

		// A fresh start of the player: links dropped without a word, nothing left queued.
		internal static void Reset()
		{
			CloseLinks(false);
			while (events.TryDequeue(out _))
			{
			}
			isServer = isClient = closing = false;
			lastPlayer = localPlayer = lastViewID = 0;
			MasterServer.Reset();
		}

		static void CloseLinks(bool sayBye)
		{
			if (server != null)
				clients.Add(server);
			foreach (NetworkLink link in clients)
			{
				if (sayBye)
					link.Send(NetworkLink.Bye);
				link.Close();
			}
			clients.Clear();
			server = null;
			listener?.Stop();
			listener = null;
			MasterServer.UnregisterHost();
		}

		// A network message to every active script, as the engine sends them.
		internal static void Broadcast(string message, object arg = null)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && c.Running && Messages.Find(c.GetType(), message) != null)
							Messages.Send(c, message, arg);
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			// useNat is ignored and the listener binds only to loopback, whereas Unity can use NAT
			// punchthrough when useNat is true.
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try
			{
				l.Start();
			}
			catch (SocketException e)
			{
				Console.Error.WriteLine("error: Network.InitializeServer: cannot listen on 127.0.0.1:" + listenPort + " (" + e.Message + ")");
				return CreateSocketOrThreadFailure;
			}
			listener = l;
			Network.listenPort = listenPort;
			maxConnections = connections;
			localPlayer = 0;
			isServer = true;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient tcp = l.AcceptTcpClient();
						events.Enqueue(() => Accepted(l, tcp));
					}
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
				}
			}) { IsBackground = true }.Start();
			events.Enqueue(() =>
			{
				if (listener == l)
					Broadcast("OnServerInitialized");
			});
			return NoError;
		}

		static void Accepted(TcpListener l, TcpClient tcp)
		{
			NetworkLink link = new NetworkLink(tcp);
			if (listener != l)
			{
				link.Close();
				return;
			}
			IPEndPoint end = (IPEndPoint)tcp.Client.RemoteEndPoint;
			link.player = new NetworkPlayer { id = ++lastPlayer, ipAddress = end.Address.ToString(), port = end.Port };
			if (clients.Count >= maxConnections)
			{
				link.Send(NetworkLink.Full);
				link.Close();
				return;
			}
			clients.Add(link);
			link.Send(NetworkLink.Welcome, link.player.id);
			new Thread(link.Receive) { IsBackground = true }.Start();
			MasterServer.Players(clients.Count);
			Broadcast("OnPlayerConnected", link.player);
		}

		public static NetworkConnectionError Connect(HostData hostData)
		{
			server?.Close();
			NetworkLink link = new NetworkLink(new TcpClient());
			link.player = new NetworkPlayer { id = 0, ipAddress = hostData.ip, port = hostData.port };
			server = link;
			new Thread(() =>
			{
				try
				{
					link.tcp.Connect(hostData.ip, hostData.port);
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					events.Enqueue(() => Ended(link));
					return;
				}
				link.Receive();
			}) { IsBackground = true }.Start();
			return NoError;
		}

		internal static void Received(NetworkLink link, byte kind, object[] values)
		{
			if (link.closed)
				return;
			switch (kind)
			{
				case NetworkLink.Welcome:
					localPlayer = (int)values[0];
					isClient = true;
					Broadcast("OnConnectedToServer");
					break;
				case NetworkLink.Full:
					link.Close();
					server = null;
					Broadcast("OnFailedToConnect", TooManyConnectedPlayers);
					break;
				case NetworkLink.Bye:
					link.bye = true;
					break;
				case NetworkLink.Rpc:
					Deliver((int)values[0], (string)values[1], values[2..]);
					break;
				case NetworkLink.Instantiate:
					GameObject prefab = Engine.LoadPrefab((string)values[0]);
					if (prefab == null)
						Console.Error.WriteLine("error: Network.Instantiate: no prefab " + values[0]);
					else
						Make(prefab, (Vector3)values[2], (Quaternion)values[3], (int)values[1], Array.ConvertAll(values[4..], v => (int)v));
					break;
			}
		}

		// The link's end: the server gone (or never reached) for a client, a player gone for the server.
		internal static void Ended(NetworkLink link)
		{
			if (link.closed)
				return;
			link.Close();
			if (link == server)
			{
				server = null;
				if (isClient)
				{
					isClient = false;
					Broadcast("OnDisconnectedFromServer", link.bye ? Disconnected : NetworkDisconnection.LostConnection);
				}
				else
					Broadcast("OnFailedToConnect", ConnectionFailed);
			}
			else if (clients.Remove(link))
			{
				MasterServer.Players(clients.Count);
				Broadcast("OnPlayerDisconnected", link.player);
			}
		}

		// Closes every link (the other side hears it); OnDisconnectedFromServer reaches the scripts while the role still shows.
		public static void Disconnect()
		{
			if (closing)
				return;
			bool connected = isServer || isClient;
			CloseLinks(true);
			if (connected)
			{
				closing = true;
				try
				{
					Broadcast("OnDisconnectedFromServer", Disconnected);
				}
				finally
				{
					closing = false;
				}
			}
			isServer = isClient = false;
		}

		// The server only listens on this machine.
		public static bool HavePublicAddress()
		{
			return false;
		}

		internal static void Send(NetworkView view, string name, RPCMode mode, object[] args)
		{
			object[] message = new object[args.Length + 2];
			message[0] = view.viewID;
			message[1] = name;
			args.CopyTo(message, 2);
			// From a client, every mode goes to the server alone, which runs the RPC and relays it
			// no further. In Unity, a client's RPCMode.Others also reaches the other clients.
			if (isServer && mode == RPCMode.Server)
				Deliver(view.viewID, name, args);
			else if (isServer)
				foreach (NetworkLink link in clients.ToArray())
					link.Send(NetworkLink.Rpc, message);
			else if (isClient && server != null)
				server.Send(NetworkLink.Rpc, message);
			else
				Console.Error.WriteLine("error: Can't send RPC function " + name + " since no connection was started");
		}

		// An RPC reaches every component with that method on the object of the NetworkView with that view id.
		static void Deliver(int viewID, string name, object[] args)
		{
			NetworkView view = null;
			foreach (GameObject go in Engine.objects.ToArray())
				foreach (NetworkView v in go.GetComponentsInternal<NetworkView>())
					if (v.viewID == viewID)
						view = v;
			if (view == null)
			{
				Console.Error.WriteLine("error: RPC " + name + ": no NetworkView with view id " + viewID);
				return;
			}
			bool found = false;
			foreach (Component c in view.gameObject.components.ToArray())
			{
				MethodInfo m = c.destroyed ? null : RpcMethod(c.GetType(), name, args.Length);
				if (m == null)
					continue;
				found = true;
				try
				{
					m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException, c);
				}
				catch (ArgumentException e)
				{
					Debug.LogException(e, c);
				}
			}
			if (!found)
				Console.Error.WriteLine("error: RPC " + name + ": no script on " + view.gameObject.name + " has it");
		}

		static MethodInfo RpcMethod(Type type, string name, int count)
		{
			// Any method with this name and parameter count matches here, while Unity only calls
			// methods marked with the RPC attribute.
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length == count)
						return m;
			return null;
		}

		// Made here and on the other side, from the registered prefab of the same path; the views get the same new ids.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			// group is ignored and nothing is buffered, so players who connect later never receive
			// the object. Unity's Network.Instantiate is buffered and does reach them.
			if (!isServer && !isClient)
			{
				Console.Error.WriteLine("error: Failed Network.Instantiate because we are not connected.");
				return null;
			}
			GameObject source = prefab is Component c ? c.gameObject : prefab as GameObject;
			string path = null;
			foreach (KeyValuePair<string, GameObject> p in Engine.prefabs)
				if (ReferenceEquals(p.Value, source))
					path = p.Key;
			if (path == null)
				throw new ArgumentException("Network.Instantiate: " + prefab.name + " is not a registered prefab");
			int[] ids = new int[Views(source).Count];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = (localPlayer + 1) * ViewIDsPerPlayer + ++lastViewID;
			object[] message = new object[ids.Length + 4];
			message[0] = path;
			message[1] = localPlayer;
			message[2] = position;
			message[3] = rotation;
			for (int i = 0; i < ids.Length; i++)
				message[i + 4] = ids[i];
			if (isServer)
				foreach (NetworkLink link in clients.ToArray())
					link.Send(NetworkLink.Instantiate, message);
			else
				server?.Send(NetworkLink.Instantiate, message);
			return Make(prefab, position, rotation, localPlayer, ids);
		}

		// Clones with waking held back so that Awake already sees the view ids and isMine.
		static Object Make(Object prefab, Vector3 position, Quaternion rotation, int owner, int[] ids)
		{
			bool held = Engine.holdWake;
			Engine.holdWake = true;
			Object made;
			try
			{
				made = Object.Instantiate(prefab, position, rotation);
			}
			finally
			{
				Engine.holdWake = held;
			}
			GameObject go = made is Component c ? c.gameObject : (GameObject)made;
			List<NetworkView> views = Views(go);
			for (int i = 0; i < views.Count && i < ids.Length; i++)
			{
				views[i].viewID = ids[i];
				views[i].owner = owner;
				views[i].isMine = owner == localPlayer;
			}
			if (!held && go.activeInHierarchy)
				Engine.WakeTree(go);
			return made;
		}

		static List<NetworkView> Views(GameObject go)
		{
			List<NetworkView> views = go.GetComponentsInternal<NetworkView>();
			foreach (Transform child in go.transform.children)
				views.AddRange(Views(child.owner));
			return views;
		}

		// The objects that player made with Network.Instantiate.
		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				foreach (NetworkView v in go.GetComponentsInternal<NetworkView>())
					if (v.owner == playerID.id)
						Object.Destroy(go);
		}

		// Nothing is buffered: RPCs go to who is connected when they are sent.
		public static void RemoveRPCs(NetworkPlayer playerID)
		{
		}
	}

	public sealed class NetworkView : Behaviour
	{
		// Set by the scene or prefab, or given by Network.Instantiate.
		internal int viewID;
		// The player that made it with Network.Instantiate; -1 for the scene's.
		internal int owner = -1;

		public bool isMine { get; internal set; }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.Send(this, name, mode, args);
		}
	}

	// The master server: a folder (MASTER_SERVER_DIR) where each registered room is a file of lines: game type, room name,
	// address, port, connected players, player limit.
	public static class MasterServer
	{
		static string roomFile;
		static string roomType;
		static string roomName;
		static HostData[] hosts = new HostData[0];

		static MasterServer()
		{
			// The room goes with the process that hosts it.
			AppDomain.CurrentDomain.ProcessExit += (s, e) => UnregisterHost();
		}

		static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("MASTER_SERVER_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Path.GetTempPath(), "wheel-master-server");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		internal static void Reset()
		{
			hosts = new HostData[0];
		}

		static void Reply(MasterServerEvent e)
		{
			Network.events.Enqueue(() => Network.Broadcast("OnMasterServerEvent", e));
		}

		public static void RegisterHost(string gameTypeName, string gameName)
		{
			if (!Network.isServer)
				Reply(MasterServerEvent.RegistrationFailedNoServer);
			else if (string.IsNullOrEmpty(gameName))
				Reply(MasterServerEvent.RegistrationFailedGameName);
			else
			{
				roomType = gameTypeName;
				roomName = gameName;
				roomFile = Path.Combine(Folder, gameTypeName + "-" + Network.listenPort + ".room");
				Players(0);
				Reply(MasterServerEvent.RegistrationSucceeded);
			}
		}

		// The room's file written again with the players connected (beside the host), whole at once.
		internal static void Players(int connected)
		{
			if (roomFile == null)
				return;
			string temp = roomFile + ".new";
			File.WriteAllLines(temp, new[] { roomType, roomName, "127.0.0.1", Network.listenPort.ToString(CultureInfo.InvariantCulture),
				connected.ToString(CultureInfo.InvariantCulture), Network.maxConnections.ToString(CultureInfo.InvariantCulture) });
			File.Move(temp, roomFile, true);
		}

		public static void UnregisterHost()
		{
			if (roomFile == null)
				return;
			File.Delete(roomFile);
			roomFile = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			List<HostData> found = new List<HostData>();
			string[] files = Directory.GetFiles(Folder, "*.room");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string[] lines;
				try
				{
					lines = File.ReadAllLines(file);
				}
				catch (IOException)
				{
					continue;
				}
				if (lines.Length < 6 || lines[0] != gameTypeName)
					continue;
				found.Add(new HostData
				{
					gameType = lines[0],
					gameName = lines[1],
					ip = lines[2],
					port = int.Parse(lines[3], CultureInfo.InvariantCulture),
					connectedPlayers = int.Parse(lines[4], CultureInfo.InvariantCulture),
					playerLimit = int.Parse(lines[5], CultureInfo.InvariantCulture)
				});
			}
			hosts = found.ToArray();
			Reply(MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList()
		{
			return (HostData[])hosts.Clone();
		}

		public static void ClearHostList()
		{
			hosts = new HostData[0];
		}
	}
}
