/*
 * Drives the joining player's side. RefreshHostList hides the five room buttons and asks the
 * network manager for hosts, and WaitingHostList fills up to five buttons with rooms that have a
 * free slot, recording in shownRooms which list entry each button shows. ConnectRoom maps a button
 * to its room and starts connecting. ConnectingToServer then waits up to about 10 seconds and
 * either times out, fails, or sends the player name to the host and subscribes NetworkEvents.
 * NetworkEvents reacts to the host disconnecting or starting the game, and PlayClient and
 * LeaveRoom unsubscribe it. ChangedSky and ChangedTrack highlight the host's choices.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/**
 * Controls the "Find a Room" panel, where you can refresh the list of available hosts (rooms),
 * select the room and play with a friend.
 */
public class MultiplayerRoomList : MonoBehaviour 
{
	public MenuController menuController;
	public InputField playerName;
	public Text room01Button;
	public Text room02Button;
	public Text room03Button;
	public Text room04Button;
	public Text room05Button;
    public Text messageText;
    public GameObject refreshButton;
    public MultiplayerMenuButtons createRoomButton;
    public MultiplayerMenuButtons chatButton;
    public GameObject playButton;
    public GameObject leaveRoomButton;
	public AudioSource notificationSound;
	public GameObject serverOptionsPanel;
    [Tooltip("Same order as the WeatherController.SkyEnvs")]
    public GameObject[] skySelectedImages;
    /// <summary>
    /// Index i is lit for track i + 1, because ChangedTrack shifts the 1-based track number.
    /// </summary>
    public GameObject[] trackSelectedImages;

    private NetworkManager networkManager;
    private int[] shownRooms = new int[5]; // the RoomList index of the room each button shows


	void Awake()
    {
		networkManager = GlobalVariables.NetworkManager;
        // Gives the network manager a reference back to this panel.
        networkManager.multiplayerRoomList = this; // passando pra um script sem ativação
    }
	
	
	void OnEnable()
    {
        // The list is fetched again every time the panel is shown.
        RefreshHostList();
	}
	
	void OnDisable()
	{
		// Stops any pending list or connection wait and hides the loading icon, which those
		// coroutines would otherwise have hidden.
		StopAllCoroutines();
		GlobalVariables.LoadingIcon.SetActive(false);
	}


    /// <summary>
    /// Lights only the image whose index equals the sky number; a number outside the array lights
    /// none.
    /// </summary>
    public void ChangedSky(int skySelected)
    {
        for(int i = 0; i < skySelectedImages.Length; i++)
            skySelectedImages[i].SetActive(i == skySelected);
    }

    /// <summary>
    /// Track 1 lights index 0; track 0 or a number past the array lights none.
    /// </summary>
    public void ChangedTrack(int trackSelected)
    {
        for (int i = 0; i < trackSelectedImages.Length; i++)
            trackSelectedImages[i].SetActive(i == (trackSelected - 1));
    }

    /// <summary>
    /// Hides all five room buttons by deactivating each text's parent, so stale rooms disappear
    /// before the new list arrives.
    /// </summary>
    public void RefreshHostList()
	{
        messageText.gameObject.SetActive(true);
        messageText.text = "List of Rooms\nRefreshing...";
		refreshButton.SetActive(false);
		room01Button.gameObject.transform.parent.gameObject.SetActive(false);
		room02Button.gameObject.transform.parent.gameObject.SetActive(false);
		room03Button.gameObject.transform.parent.gameObject.SetActive(false);
		room04Button.gameObject.transform.parent.gameObject.SetActive(false);
		room05Button.gameObject.transform.parent.gameObject.SetActive(false);
		networkManager.RefreshHostList();
        StartCoroutine(WaitingHostList());
	}
	
	IEnumerator WaitingHostList()
	{ // carrega a lista de salas
		yield return null;

        // The icon is shown a frame after the refresh request.
        GlobalVariables.LoadingIcon.SetActive(true);

        // No timeout: the wait lasts as long as the manager stays in LoadingHostData.
        while (networkManager.networkState == NetworkManager.NetworkStates.LoadingHostData)
            yield return null;
	
		if(networkManager.networkState == NetworkManager.NetworkStates.Error)
		{ // houve um erro na conexão com a internet
            messageText.text = networkManager.errorMessage;
		}
		else
        { // carregou a lista de servidores, mas ha salas disponiveis?
            // The 1-based number of the next button to fill; it ends one past the number of rooms
            // shown, so 1 means none.
            int roomButtonList = 1;
			
			for(int i = 0; i < networkManager.RoomList.Length; i++)
            { 
                // Full rooms are skipped; e.g. for entries full, open, open, buttons 1 and 2 show
                // entries 1 and 2, and shownRooms holds 1 and 2.
                if(networkManager.RoomList[i].connectedPlayers < networkManager.RoomList[i].playerLimit)
				{ // eu só mostro as salas abertas
					// Records which RoomList entry this button shows, for ConnectRoom to read
					// later.
					shownRooms[roomButtonList - 1] = i;
					switch(roomButtonList)
					{
						case 1:
						room01Button.text = networkManager.RoomList[i].gameName;
						room01Button.gameObject.transform.parent.gameObject.SetActive(true);
						roomButtonList++;
						break;
						case 2:
						room02Button.text = networkManager.RoomList[i].gameName;
						room02Button.gameObject.transform.parent.gameObject.SetActive(true);
						roomButtonList++;
						break;
						case 3:
						room03Button.text = networkManager.RoomList[i].gameName;
						room03Button.gameObject.transform.parent.gameObject.SetActive(true);
						roomButtonList++;
						break;
						case 4:
						room04Button.text = networkManager.RoomList[i].gameName;
						room04Button.gameObject.transform.parent.gameObject.SetActive(true);
						roomButtonList++;
						break;
						case 5:
						room05Button.text = networkManager.RoomList[i].gameName;
						room05Button.gameObject.transform.parent.gameObject.SetActive(true);
						roomButtonList++;
						break;
					}
					
					// After the fifth button is filled, setting i to the length ends the loop, so
					// any further open rooms are not listed.
					if(roomButtonList > 5)
						i = networkManager.RoomList.Length; // encerra a busca (ja cheguei em cinco salas)
				}
			}
			
			// The empty-list message stays only when no button was filled; otherwise the message
			// text is hidden.
			if(roomButtonList == 1)
				messageText.text = "There are no rooms available in the server.\nYou can create a new one and tell a friend to join you! :-)";
            else messageText.gameObject.SetActive(false);

        }
		
		// Refresh becomes available again after both an error and a successful load.
		refreshButton.SetActive(true);
		GlobalVariables.LoadingIcon.SetActive(false);
	}
	
	/// <summary>
	/// roomNumber is the button's, from 0; it turns into the RoomList index of the room the button
	/// shows.
	/// </summary>
	public void ConnectRoom(int roomNumber)
	{
		// Turns the button number into its RoomList index; e.g. button 0 in the example above
		// connects to entry 1. shownRooms is only as current as the last completed refresh.
		roomNumber = shownRooms[roomNumber];
        messageText.gameObject.SetActive(true);
		room01Button.gameObject.transform.parent.gameObject.SetActive(false);
		room02Button.gameObject.transform.parent.gameObject.SetActive(false);
		room03Button.gameObject.transform.parent.gameObject.SetActive(false);
		room04Button.gameObject.transform.parent.gameObject.SetActive(false);
		room05Button.gameObject.transform.parent.gameObject.SetActive(false);
        networkManager.ConnectToServer(networkManager.RoomList[roomNumber]);
		
		// An Error state right after ConnectToServer means the attempt failed at once, so the form
		// is unlocked without waiting.
		if(networkManager.networkState == NetworkManager.NetworkStates.Error)
		{ // erro de conexão
            messageText.text = networkManager.errorMessage;
            refreshButton.SetActive(true);
            createRoomButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            playerName.interactable = true;
            GlobalVariables.loading = false;
        }
		else
        { 
            GlobalVariables.LoadingIcon.SetActive(true);
            messageText.text = "Connecting to the room...";
            refreshButton.SetActive(false);
            createRoomButton.ButtonEnabled = false;
            chatButton.ButtonEnabled = false;
            playerName.interactable = false;
            StartCoroutine(ConnectingToServer(roomNumber));
        }
	}
	
	IEnumerator ConnectingToServer(int roomNumber)
	{	// aguardando a conexão com o host (maximo de 10 segundos para se conectar)
		// Waits to the end of the frame before the first state check.
		yield return new WaitForEndOfFrame();

		// Up to about 10 seconds of frame time, the same limit the host side uses.
		float maxTimer = 10f;
		while(networkManager.networkState == NetworkManager.NetworkStates.ConnectingToServer && maxTimer > 0) // tempo limite de 10 segundos pra ele se conectar
        { 
            maxTimer -= Time.deltaTime;
            yield return null;
        }
		
		// Still being in ConnectingToServer after the loop means the timer ran out, so the attempt
		// is cancelled with Network.Disconnect.
		if(networkManager.networkState == NetworkManager.NetworkStates.ConnectingToServer)
		{  // ainda tentando conectar
            Network.Disconnect(); // encerra a tentativa de conexão
            messageText.text = "Time out, the server doesn't respond.";
            refreshButton.SetActive(true);
            createRoomButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            playerName.interactable = true;
        }
        else if(networkManager.networkState == NetworkManager.NetworkStates.ConnectedToServer)
		{ // conectado na sala
			leaveRoomButton.SetActive(true);
            createRoomButton.ButtonEnabled = false;
            chatButton.ButtonEnabled = false;
            // Sends the typed player name to the host only, over the manager's network view.
            networkManager.networkView.RPC("ClientInfos", RPCMode.Server, playerName.text);
            messageText.text = "Connected!\nWaiting <b>" + networkManager.OtherPlayerName + "</b> to start up the game.";
            serverOptionsPanel.SetActive(true);
			// Subscribes only on success; NetworkEvents, PlayClient and LeaveRoom remove it again.
			networkManager.NetworkEvents += this.NetworkEvents;
			// Resetting to Idle means only a GameStarted set after this point shows the play
			// button.
			networkManager.serverState = NetworkManager.ServerStates.Idle;
		}
		else 
		{
			Debug.Log(networkManager.errorMessage);
			messageText.text = "Impossible to connect to <b>" + networkManager.RoomList[roomNumber].gameName + "</b>.";
			refreshButton.SetActive(true);
            createRoomButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            playerName.interactable = true;
            serverOptionsPanel.SetActive(false);
		}
		
		// All three outcomes hide the loading icon and clear the loading flag.
		GlobalVariables.LoadingIcon.SetActive(false);
        GlobalVariables.loading = false;
    }
	
	/// <summary>
	/// Runs on each manager event while subscribed; a disconnect takes precedence over a game
	/// start.
	/// </summary>
	public void NetworkEvents()
	{
		if(networkManager.networkState == NetworkManager.NetworkStates.Disconnected)
		{	// desconectou do servidor
			// Unsubscribes so that a later connection adds only a single handler.
			networkManager.NetworkEvents -= this.NetworkEvents;
			refreshButton.SetActive(true);
			leaveRoomButton.SetActive(false);
            createRoomButton.ButtonEnabled = true;
            chatButton.ButtonEnabled = true;
            playButton.SetActive(false);
			playerName.interactable = true;
			messageText.text = "The server has disconnected! :-(";
            GlobalVariables.loading = false;
            serverOptionsPanel.SetActive(false);
            notificationSound.Play();
        }
		else if(networkManager.serverState == NetworkManager.ServerStates.GameStarted)
        {
            notificationSound.Play();
			messageText.text = "<b>" + networkManager.OtherPlayerName + "</b> is ready!\nLet's play!";
			playButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unsubscribes, then marks the multiplayer level and enters the play state.
	/// </summary>
	public void PlayClient()
	{
		networkManager.NetworkEvents -= this.NetworkEvents;
        GlobalVariables.levelLoaded = GlobalVariables.LevelsList.Multiplayer;
        menuController.SetGameState(GlobalVariables.GameStates.Play);
	}

	public void LeaveRoom()
	{
		// Unsubscribes before DisconnectClient, so any event the disconnect raises no longer
		// reaches NetworkEvents.
		networkManager.NetworkEvents -= this.NetworkEvents;
		leaveRoomButton.SetActive(false);
		playButton.SetActive(false);
        createRoomButton.ButtonEnabled = true;
        chatButton.ButtonEnabled = true;
		serverOptionsPanel.SetActive(false);
        networkManager.DisconnectClient();
		playerName.interactable = true;
	}
}
