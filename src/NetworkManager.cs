using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    public delegate void DelegateEvent();
    public event DelegateEvent NetworkEvents;

    public enum NetworkStates
    {
        Disconnected,
        Error,
        LoadingHostData,
        HostDataLoaded,
        ConnectingToServer,
        ConnectedToServer,
        SettingUpTheServer,
        DisconnectingServer,
        ServerReady
    }
    public enum ServerStates
    {
        Idle,
        GameStarted,
        ReadyToStart,
        GameEnded,
        ReadyToRestart,
        Restarted,
        Abandoned
    }
    public enum ClientStates
    {
        Disconnected,
        Connected,
        WaitingEnvInfo,
        ReadyToStart,
        GameEnded,
        ReadyToRestart,
        Restarted,
        Abandoned
    }

    public ClientStates clientState;
    public ServerStates serverState;
    public NetworkStates networkState;


    /// <summary>
    /// Track number 1 means Circuit A, track number 2 means Circuit B.
    /// </summary>
    public int TrackNumber
    {
        get { return trackNumber; }
    }
    /// <summary>
    /// Weather number 1 means sky, 2 Sunset, 3 Snow, 4 Sand, 5 Night.
    /// </summary>
    public int WeatherState
    {
        get { return weatherState; }
    }    
    /// <summary>
    /// Get the name of the client.
    /// </summary>
    public string ClientName
    {
        get { return clientName; }
    }
    /// <summary>
    /// Get the name of the server.
    /// </summary>
    public string ServerName
    {
        get { return serverName; }
    }
    /// <summary>
    /// Get the room list.
    /// </summary>
    public HostData[] RoomList
    {
        get { return hostData; }
    }

    /// <summary>
    /// Get the name of the other player.
    /// </summary>
    public string OtherPlayerName
    {
        get 
        {
            // On a client the other player is the host, whose room name was stored in
            // ConnectToServer; on the server it is the name sent by ClientInfos.
            if (Network.isClient)
                return serverName;
            if (Network.isServer)
                return clientName;
            return "The other player";
        }
    }

    [System.NonSerialized]
    public MultiPlayerController multiPlayerController;
    [System.NonSerialized]
    public MultiplayerRoomList multiplayerRoomList;

    public MultiplayerGadgets multiplayerGadgets;

    [System.NonSerialized]
    public string errorMessage = string.Empty;                     //error message

    private HostData[] hostData;                        //the list of room
    private string clientName = string.Empty;                          //the name of the client
    private string serverName = string.Empty;                          //the name of the server
    /// <summary>
    /// Rooms are registered and listed under this name, so only builds sharing it see each other's
    /// rooms.
    /// </summary>
    private string gameName = "SpeedyWheel_Networking_1";     //the game name of the server 1
    private int trackNumber = 1;                         //the selected track number
    private int weatherState;                         //the selected weather (sky, sunset, snowy, night, sandy...)

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Called by the client to send name information.
    /// </summary>
    /// <param name="name"></param>
    [RPC]
    void ClientInfos(string name)
    {
        // Runs on the server; a connected client is only counted once its name has arrived.
        clientName = name;
        clientState = ClientStates.Connected;
        if(NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Called by the server to communicate the track number and the weather.
    /// </summary>
    /// <param name="setWeatherState">Weather number: 1 regular sky, 2 sunset, 3 snowy, 4 desert and 5 night.</param>
    /// <param name="setTrackNumber">Circuit number: 1 circuit A, 2 Circuit B.</param>
    [RPC]
    void ServerStartedGame(int setWeatherState, int setTrackNumber)
    {
        // The sky is applied before the state change so listeners of NetworkEvents see the new
        // weather.
        weatherState = setWeatherState;
        multiplayerRoomList.ChangedSky(setWeatherState);
        trackNumber = setTrackNumber;        
        serverState = ServerStates.GameStarted;
        if(NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Called by the client to start the game.
    /// </summary>
    [RPC]
    void ClientIsReadyForEnv()
    {
        clientState = ClientStates.WaitingEnvInfo;
    }

    /// <summary>
    /// Called by the server when you select another track to communicate to the client the new selected track number.
    /// </summary>
    /// <param name="setTrackNumber"></param>
    [RPC]
    void ChangeTrackSelected(int setTrackNumber)
    {
        trackNumber = setTrackNumber;
        multiplayerRoomList.ChangedTrack(setTrackNumber);
    }

    /// <summary>
    /// Called by the server to change the weather number.
    /// </summary>
    /// <param name="setWeatherState"></param>
    [RPC]
    void ChangeSkySelected(int setWeatherState)
    {
        weatherState = setWeatherState;            
        multiplayerRoomList.ChangedSky(setWeatherState);
    }

    /// <summary>
    /// Received when the other player is ready to start the game.
    /// </summary>
    [RPC]
    void OtherReadyToStart()
    {
        // This object holds both states; the one that changes is always the remote side's, chosen
        // by which role this instance plays.
        if (Network.isServer)
            clientState = ClientStates.ReadyToStart;
        else
            serverState = ServerStates.ReadyToStart;
    }

    /// <summary>
    /// Received when the other player is detected as not moving for a few seconds.
    /// </summary>
    [RPC]
    void OtherPlayerAbandoned(float distance)
    {
        if (Network.isServer)
            clientState = ClientStates.Abandoned;
        else
            serverState = ServerStates.Abandoned;
        // A zero or negative distance means none was reported, so the controller's distance is
        // left as it is.
        if(distance > 0)
            multiPlayerController.DistanceFromOtherPlayer(distance);
        if (NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Received when the other player is lost on the map or autodestructed.
    /// </summary>
    /// <param name="distance">Distance this player did.</param>
    [RPC]
    void OtherPlayerLost(float distance)
    {
        if (Network.isServer)
            clientState = ClientStates.GameEnded;
        else
            serverState = ServerStates.GameEnded;

        // Unlike OtherPlayerAbandoned, the distance is always forwarded here, even when zero.
        multiPlayerController.DistanceFromOtherPlayer(distance);

        if (NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Received when the other player restarted.
    /// </summary>
    [RPC]
    void OtherPlayerRestarting()
    {
        if (Network.isServer)
            clientState = ClientStates.Restarted;
        else
            serverState = ServerStates.Restarted;
        Debug.Log("The other player restarted");
        if (NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Received when the other player is ready to restart.
    /// </summary>    
    [RPC]
    void OtherPlayerFeelLikeToRestart()
    {
        if (Network.isServer)
            clientState = ClientStates.ReadyToRestart;
        else
            serverState = ServerStates.ReadyToRestart;
        if (NetworkEvents != null)
            NetworkEvents();
    }

    /// <summary>
    /// Start to refresh the room list.
    /// </summary>
    public void RefreshHostList()
    {
        // Only a missing connection is checked here; listing rooms over a carrier network is
        // allowed, unlike joining or hosting.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            networkState = NetworkStates.Error;
            errorMessage = "No internet connection";
            return;
        }
        networkState = NetworkStates.LoadingHostData;
        MasterServer.RequestHostList(gameName);
    }
    /// <summary>
    /// Connect to a server
    /// </summary>
    /// <param name="serverHostData">Received from the room list, this is the server info</param>
    public void ConnectToServer(HostData serverHostData)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            networkState = NetworkStates.Error;
            errorMessage = "No internet connection.";
            return;
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            networkState = NetworkStates.Error;
            errorMessage = "To join a room you need a wifi connection.";
            return;
        }
        // Stored before connecting so OtherPlayerName can return the host's room name on the
        // client.
        serverName = serverHostData.gameName;
        networkState = NetworkStates.ConnectingToServer;
        Network.Connect(serverHostData);
    }
    /// <summary>
    /// Disconnect the client
    /// </summary>
    public void DisconnectClient()
    {
        if (Network.isClient)
            Network.Disconnect();
        networkState = NetworkStates.Disconnected;
    }

    /// <summary>
    /// Startup the server to create a publih room
    /// </summary>
    /// <param name="nameServer">the name of the server</param>
    public void StartServer(string nameServer)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            networkState = NetworkStates.Error;
            errorMessage = "No internet connection.";
            return;
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            networkState = NetworkStates.Error;
            errorMessage = "To set up a room you need a wifi connection.";
            return;
        }
        networkState = NetworkStates.SettingUpTheServer;
        // One connection only, since the game is for two players; NAT punch-through is used when
        // there is no public address.
        Network.InitializeServer(1, 25780, !Network.HavePublicAddress());
        // networkState becomes ServerReady only when the master server reports
        // RegistrationSucceeded.
        MasterServer.RegisterHost(gameName, nameServer);
    }

    /// <summary>
    /// Disconnect the server and also the client if the client is not disconnected already.
    /// </summary>
    public void DisconnectServer()
    {
        if (Network.isServer)
        {
            networkState = NetworkStates.DisconnectingServer;
            MasterServer.UnregisterHost();
            Network.Disconnect();
        }
        else
        {
            networkState = NetworkStates.Disconnected;
        }
    }

    /// <summary>
    /// Called by the server when the server select Battle start.
    /// </summary>
    /// <param name="setWeatherState"></param>
    /// <param name="setTrackNumber"></param>
    public void ServerStartsGame(int setWeatherState, int setTrackNumber)
    {
        weatherState = setWeatherState;
        trackNumber = setTrackNumber;
        // The host sets its own values locally, since the RPC goes to Others only.
        networkView.RPC("ServerStartedGame", RPCMode.Others, weatherState, trackNumber);
    }

    /// <summary>
    /// Called when this player is ready to start the game.
    /// </summary>
    public void ImReadyToStart()
    {
        networkView.RPC("OtherReadyToStart", RPCMode.Others);
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        switch (msEvent)
        {
            case (MasterServerEvent.RegistrationSucceeded):
                Debug.Log("MasterServerEvent.RegistrationSucceeded");
                // The state check keeps a late registration reply from overwriting an error or a
                // disconnect.
                if(networkState == NetworkStates.SettingUpTheServer)
                    networkState = NetworkStates.ServerReady;
                break;
            case (MasterServerEvent.HostListReceived):
                hostData = MasterServer.PollHostList();
                // Clearing after polling keeps stale rooms out of the next refresh.
                MasterServer.ClearHostList();
                if(networkState == NetworkStates.LoadingHostData)
                    networkState = NetworkStates.HostDataLoaded;
                break;
            case (MasterServerEvent.RegistrationFailedGameName):
                networkState = NetworkStates.Error;
                errorMessage = "Impossible to start the server: try a different the name";
                break;
            case (MasterServerEvent.RegistrationFailedNoServer):
                errorMessage = "Could not connect to the server";
                networkState = NetworkStates.Error;
                break;
        }
    }
    void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        Debug.Log("OnFailedToConnectToMasterServer - Network.isServer: " + Network.isServer);
        networkState = NetworkStates.Error;
        errorMessage = "Could not connect to master server";
    }
    void OnServerInitialized()
    {
        Debug.Log("Server initialized and ready");
    }

    void OnConnectedToServer()
    {
        networkState = NetworkStates.ConnectedToServer;
        Debug.Log("Connected to server");
    }
    void OnPlayerConnected(NetworkPlayer player)
    {
        Debug.Log("Player connected from " + player.ipAddress + ":" + player.port);
    }
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Removing buffered RPCs and objects of the departed player stops them reaching a later
        // client.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
        clientState = ClientStates.Disconnected;
        if (NetworkEvents != null)
            NetworkEvents();
    }
    void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("OnFailedToConnect - Network.isServer: " + Network.isServer);
        errorMessage = "Impossible to connect to the server. Try again.";
        networkState = NetworkStates.Error;        
    }
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (Network.isServer)
            Debug.Log("Local server connection disconnected");
        else if (info == NetworkDisconnection.LostConnection)
            Debug.Log("Lost connection to the server");
        else
            Debug.Log("Successfully diconnected from the server");
        networkState = NetworkStates.Disconnected;
        if (NetworkEvents != null)
            NetworkEvents();
    }
}
