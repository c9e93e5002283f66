/*
 * Drives the host's side of room creation. StartRoom asks the network manager for a server, and
 * StartingServer polls its state for up to about 10 seconds, restoring the form with an error if
 * the server is not ready. Once ready, NetworkEvents is subscribed to the manager's event; it
 * reacts to a network disconnect and to a client joining or leaving, and sends the chosen sky and
 * track to a joining client by RPC. ShowButtons runs on enable and after transitions, and picks
 * the layout from Network.isServer. PlayServer and CloseRoom unsubscribe before starting the game
 * or disconnecting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/**
 * Script that controls the "server options" panel, where you can choose the scenario and if you
 * want to start up the room, or close it if the other player don't want to play.
 */
public class MultiplayerCreateRoomPanel : MonoBehaviour 
{
	public MenuController menuController;
	public InputField roomName;
	public GameObject startButton;
	public GameObject closeButton;
	public GameObject playButton;
    public MultiplayerMenuButtons listRoomsButton;
    public MultiplayerMenuButtons chatButton;
    public Text messageText;
	public AudioSource notificationSound;
	
	/// <summary>
	/// Taken from the global network manager in Awake; every method here uses it without a null
	/// check.
	/// </summary>
	private NetworkManager networkManager;
	
	/// <summary>
	/// Current sky and track choices, sent to a client when it connects and passed to
	/// ServerStartsGame; the sky starts at the enum's zero value and the track at 1.
	/// </summary>
	private WeatherController.SkyEnvs skyEnv;
	private int trackEnv = 1;


	void Awake()
	{
		networkManager = GlobalVariables.NetworkManager;
	}

	void OnEnable()
	{
		ShowButtons();
	}


	/// <summary>
	/// Always stores the choice locally, but forwards it by RPC only while a client is connected; a
	/// client that joins later gets the stored value from NetworkEvents.
	/// </summary>
	public void ChangeSkySelecition(WeatherController.SkyEnvs newSky)
	{
		skyEnv = newSky;  
		
		if(networkManager.clientState == NetworkManager.ClientStates.Connected)
        {
            networkManager.networkView.RPC("ChangeSkySelected", RPCMode.Others, (int)newSky);
        }
	}
	
	/// <summary>
	/// Same pattern as the sky: store locally, and send only while a client is connected.
	/// </summary>
	public void ChangeTrackSelecition(int newTrack)
	{
        trackEnv = newTrack;
		
		if(networkManager.clientState == NetworkManager.ClientStates.Connected)
        { 
            networkManager.networkView.RPC("ChangeTrackSelected", RPCMode.Others, newTrack);
        }
	}

	// mostra os botoes utilizados em situações diferentes
	private void ShowButtons()
	{
		// As host, the room name, start button and other tabs are locked and Close is shown;
		// otherwise the form is reset for creating a room, including hiding Play.
		if(Network.isServer)
        { 
            roomName.interactable = false;
            startButton.SetActive(false);
            listRoomsButton.ButtonEnabled = false;
            chatButton.ButtonEnabled = false;
            closeButton.SetActive(true);
            messageText.text = "Waiting for a player to join in...";
        }
		else
		{ 
            roomName.interactable = true;
            startButton.SetActive(true);
            listRoomsButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            closeButton.SetActive(false);
            playButton.SetActive(false);
            messageText.text = "Create a new room and select the options that you prefer:";
        }
	}
	
	/// <summary>
	/// Locks the form and shows the loading icon before requesting a server with the typed room
	/// name; StartingServer waits for the outcome and undoes the lock on failure.
	/// </summary>
	public void StartRoom()
    { // startando a sala
        roomName.interactable = false;
        startButton.SetActive(false);
        listRoomsButton.ButtonEnabled = false;
        chatButton.ButtonEnabled = false;
        messageText.text = "Starting up the room...";
        GlobalVariables.LoadingIcon.SetActive(true);

        networkManager.StartServer(roomName.text);
        StartCoroutine(StartingServer());
	
	}
	
	IEnumerator StartingServer()
	{
		// espera ate que o servidor esteja criado, ou de erro de conexão com a internet
		yield return null;

		// Timeout in seconds: the loop stops when the state leaves SettingUpTheServer or about 10
		// seconds of frame time have passed, e.g. roughly 600 frames at 60 fps.
		float timer = 10f;
		while(networkManager.networkState == NetworkManager.NetworkStates.SettingUpTheServer && timer > 0)
        { 
            timer -= Time.deltaTime;
            yield return null;
        }
		
		// Any state other than ServerReady, including a timeout still in SettingUpTheServer,
		// counts as failure.
		if(networkManager.networkState != NetworkManager.NetworkStates.ServerReady)
		{ 
            // The manager's error text is read before DisconnectServer runs; if it is empty, a
            // generic message is used instead.
            string messageError = (networkManager.errorMessage != string.Empty) ? networkManager.errorMessage : "Could not connect to master server.";
            networkManager.DisconnectServer();
            yield return new WaitForEndOfFrame();
	
			// The form is not re-enabled until the disconnect has finished.
			while(networkManager.networkState == NetworkManager.NetworkStates.DisconnectingServer)
                yield return null;
			
			roomName.interactable = true;
			startButton.SetActive(true);
            listRoomsButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            closeButton.SetActive(false);
			playButton.SetActive(false);
			messageText.text = messageError;
			
		} 
		else
        {
            messageText.text = "Waiting for a player to join in...";
            // From here on, state changes reach this panel through NetworkEvents, until it is
            // removed in NetworkEvents, PlayServer or CloseRoom.
            networkManager.NetworkEvents += this.NetworkEvents;
            // Starting from Disconnected means no client counts as joined until the manager
            // reports one.
            networkManager.clientState = NetworkManager.ClientStates.Disconnected;
            ShowButtons();
        }

		// Both outcomes end by hiding the loading icon and clearing the loading flag.
		GlobalVariables.LoadingIcon.SetActive(false);

        GlobalVariables.loading = false;
    }
	
	/// <summary>
	/// The checks run in order, so a whole-network disconnect takes precedence over client-state
	/// changes.
	/// </summary>
	public void NetworkEvents()
	{
		if(networkManager.networkState == NetworkManager.NetworkStates.Disconnected)
		{ 
            // Unsubscribes so that a later StartRoom does not leave two subscriptions, which would
            // run this handler twice.
            networkManager.NetworkEvents -= this.NetworkEvents;
            roomName.interactable = true;
            startButton.SetActive(true);
            listRoomsButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            closeButton.SetActive(false);
            playButton.SetActive(false);
            messageText.text = "Network disconnected! :-(";
        }
		else if(networkManager.clientState == NetworkManager.ClientStates.Connected)
        { 
            playButton.SetActive(true);
            messageText.text = "<b>" + networkManager.OtherPlayerName + "</b> has connected!\nLet's play!";
            // Sends the current sky and track so the new client sees choices the host made before
            // it joined.
            networkManager.networkView.RPC("ChangeSkySelected", RPCMode.Others, (int)skyEnv);
            networkManager.networkView.RPC("ChangeTrackSelected", RPCMode.Others, trackEnv);
            notificationSound.Play();
		}
		else if(networkManager.clientState == NetworkManager.ClientStates.Disconnected)
		{ 
            playButton.SetActive(false);
            messageText.text = "<b>" + networkManager.OtherPlayerName + "</b> has disconnected! :-(\nWaiting for a new player to join in...";
            notificationSound.Play();
		}
	}
	
	/// <summary>
	/// Sets the level, switches the menu to play, unsubscribes, and then passes the sky as an int
	/// and the track to the manager.
	/// </summary>
	public void PlayServer()
	{
        GlobalVariables.levelLoaded = GlobalVariables.LevelsList.Multiplayer;
		menuController.SetGameState(GlobalVariables.GameStates.Play);
		networkManager.NetworkEvents -= this.NetworkEvents;
		networkManager.ServerStartsGame((int)skyEnv, trackEnv);
	}
	
	/// <summary>
	/// Only the host can close; returns true when a disconnect was started and false otherwise.
	/// </summary>
	public bool CloseRoom()
	{
		if(Network.isServer)
        { 
            networkManager.NetworkEvents -= this.NetworkEvents;
            messageText.text = "Closing down the room...";
            closeButton.SetActive(false);
            playButton.SetActive(false);
            // Disconnectining clears this loading flag once the disconnect completes.
            GlobalVariables.loading = true;
            GlobalVariables.LoadingIcon.SetActive(true);
            networkManager.DisconnectServer();
            StartCoroutine(Disconnectining());
            return true;
        }
		
		return false;
	 
	}
	
	IEnumerator Disconnectining()
	{ // espera o servidor se desconectar
        yield return new WaitForEndOfFrame();

		// Polls each frame until the manager leaves DisconnectingServer.
		while(networkManager.networkState == NetworkManager.NetworkStates.DisconnectingServer)
        {
            yield return null;
        }
		
	    // ShowButtons picks the layout from the server state after the disconnect.
	    ShowButtons();

        GlobalVariables.loading = false;
        GlobalVariables.LoadingIcon.SetActive(false);
	}
}
