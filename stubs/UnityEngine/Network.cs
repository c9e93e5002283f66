// Stand-in of legacy networking and the master server: declarations until issue 7 fills them.
using System;

namespace UnityEngine
{
	public enum NetworkConnectionError
	{
	}

	public enum NetworkDisconnection
	{
		LostConnection = 20
	}

	public enum RPCMode
	{
		Server = 0,
		Others = 1
	}

	public enum MasterServerEvent
	{
		RegistrationFailedGameName = 0,
		RegistrationFailedNoServer = 2,
		RegistrationSucceeded = 3,
		HostListReceived = 4
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; internal set; }

		public int port { get; internal set; }
	}

	public sealed class HostData
	{
		internal HostData()
		{
		}

		public string gameName { get; set; }

		public int connectedPlayers { get; set; }

		public int playerLimit { get; set; }
	}

	public static class Network
	{
		public static bool isServer { get; internal set; }

		public static bool isClient { get; internal set; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			throw new NotSupportedException("Network.InitializeServer: issue 7");
		}

		public static NetworkConnectionError Connect(HostData hostData)
		{
			throw new NotSupportedException("Network.Connect: issue 7");
		}

		public static void Disconnect()
		{
			throw new NotSupportedException("Network.Disconnect: issue 7");
		}

		public static bool HavePublicAddress()
		{
			throw new NotSupportedException("Network.HavePublicAddress: issue 7");
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			throw new NotSupportedException("Network.Instantiate: issue 7");
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			throw new NotSupportedException("Network.DestroyPlayerObjects: issue 7");
		}

		public static void RemoveRPCs(NetworkPlayer playerID)
		{
			throw new NotSupportedException("Network.RemoveRPCs: issue 7");
		}
	}

	public sealed class NetworkView : Behaviour
	{
		public bool isMine { get; internal set; }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			throw new NotSupportedException("NetworkView.RPC: issue 7");
		}
	}

	public static class MasterServer
	{
		public static void RegisterHost(string gameTypeName, string gameName)
		{
			throw new NotSupportedException("MasterServer.RegisterHost: issue 7");
		}

		public static void UnregisterHost()
		{
			throw new NotSupportedException("MasterServer.UnregisterHost: issue 7");
		}

		public static void RequestHostList(string gameTypeName)
		{
			throw new NotSupportedException("MasterServer.RequestHostList: issue 7");
		}

		public static HostData[] PollHostList()
		{
			throw new NotSupportedException("MasterServer.PollHostList: issue 7");
		}

		public static void ClearHostList()
		{
			throw new NotSupportedException("MasterServer.ClearHostList: issue 7");
		}
	}
}
