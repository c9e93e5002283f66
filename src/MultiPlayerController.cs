/*
 * Runs one two-player match on top of the shared network manager. On Awake it removes itself
 * outside the multiplayer level, registers with the network manager and shifts the start point
 * sideways by role. WaitForOtherPlayer does the start handshake: the environment and gadgets are
 * set up, each side spawns its networked wheel, and both wait for the peer to report it is ready.
 * NetworkEvents reacts to the peer's state changes (disconnect, abandon, loss, restart), while
 * Dashboard ends the local game, scores it, tells the peer and stores statistics. The flags
 * gameEnded, otherPlayerLost, otherPlayerAbandoned, restartGame and followingOtherPlayer decide
 * which message, buttons and camera setup each of these paths shows.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MultiPlayerController : MonoBehaviour {
	public GameController gameController;
	public Text pauseMessage;
	public GameObject backButton;
	public GameObject dashboardPanel;
	public GameObject popUpBG;
	public GameObject continueButton;
	public GameObject restartButton;
	public GameObject abandonButton;
	public GameObject followOtherPlayerButton;
	public AudioSource endGameAudio;
	public Speedometer speedometer;
	public NotificationsControl notificationsControl;
	public Transform countDownPanel;
	public Transform playerTrans;
	public Transform wheelRimTrans;
	public GameObject wheelMultiplayerPrefab;
	/// <summary>
	/// Not serialized, so both wheel references start null on each load and are filled at runtime;
	/// most uses check them for null first.
	/// </summary>
	[System.NonSerialized] public WheelMultiplayer otherPlayerObj;
	[System.NonSerialized] public WheelMultiplayer myPlayerObj;
	/// <summary>
	/// While true, the main light, the camera anchors and the audio listener sit on the other
	/// player's wheel; each teardown path moves them back before hiding that wheel.
	/// </summary>
	[System.NonSerialized] public bool followingOtherPlayer=false;
	public CameraControl cameraScript;
	public Transform mainLight;
	public TeleportEffects teleportEffects;
	public GameObject radarGUI;

	NetworkManager networkManager;
	MultiplayerEffects multiplayerEffects;
	/// <summary>
	/// Set only by Dashboard, which returns early once it is true, so the end-of-game scoring runs
	/// at most once.
	/// </summary>
	bool gameEnded=false;
	public bool GameIsEnded { get { return gameEnded; } }
	bool otherPlayerLost=false;
	bool otherPlayerAbandoned=false;
	/// <summary>
	/// Set when the local player asks to restart before the peer has, so a later ReadyToRestart
	/// from the peer completes the restart.
	/// </summary>
	bool restartGame=false;
	/// <summary>
	/// Distance reported by the peer through DistanceFromOtherPlayer; Dashboard adds it to the
	/// local distance when the local player wins.
	/// </summary>
	float metersFromOtherPlayer=0;
	MyGooglePlay myGooglePlay;
	MultiplayerGadgets multiplayerGadgets;
	
	void Awake() {
		// In any other level the radar and this component are destroyed and Awake stops here, so
		// none of the multiplayer wiring below runs.
		if (GlobalVariables.levelLoaded!=GlobalVariables.LevelsList.Multiplayer) {
			Destroy(radarGUI);
			Destroy(this);
			return;
		}

		myGooglePlay=GameObject.FindWithTag(TagNames.GooglePlay).GetComponent<MyGooglePlay>();
		networkManager=GlobalVariables.NetworkManager;
		multiplayerGadgets=networkManager.GetComponent<MultiplayerGadgets>();
		// Registers this controller so the network manager can reach it; the abandon paths set it
		// back to null.
		networkManager.multiPlayerController=this;
		multiplayerEffects=networkManager.GetComponent<MultiplayerEffects>();
		multiplayerEffects.cameraTrans=cameraScript.transform;
		multiplayerEffects.teleportEffects=teleportEffects;
		// The client moves 3 units to its left and the server 3 units to its right, so the two
		// wheels spawned later start apart; the countdown panel moves by the same offset.
		if (Network.isClient) {
			playerTrans.position+=playerTrans.right*(-3f);
			countDownPanel.position+=countDownPanel.right*(-3f);
		} else {
			playerTrans.position+=playerTrans.right*3f;
			countDownPanel.position+=countDownPanel.right*3f;
		}
	}
	
	/// <summary>
	/// Checks the connection at the end of the frame: a server whose client is disconnected, a peer
	/// that is neither server nor client, or a disconnected manager pauses the game with
	/// "Connection lost." and exits without subscribing to NetworkEvents.
	/// </summary>
	public IEnumerator WaitForOtherPlayer() {
		yield return new WaitForEndOfFrame();
		if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.Disconnected) ||
			((!Network.isServer && !Network.isClient) || networkManager.networkState==NetworkManager.NetworkStates.Disconnected)) {
			followOtherPlayerButton.SetActive(false);
			continueButton.SetActive(false);
			gameController.PauseTheGame();
			pauseMessage.text="Connection lost.";
			networkManager.DisconnectServer();
			if (gameController.countDownController!=null) Destroy(gameController.countDownController.gameObject);
			yield break;
		}
		// Subscribed before any waiting, so a disconnect during the handshake reaches
		// NetworkEvents, whose StopAllCoroutines also ends the polling loops below.
		networkManager.NetworkEvents+=NetworkEvents;
		gameController.countDownController.ShowWaitingOtherPlayer();
		// The server waits for the client state WaitingEnvInfo, loads the gadget points, then one
		// second later sends FirstGadgetGenerated; the client asks with ClientIsReadyForEnv and
		// polls until its gadgets are loaded.
		if (Network.isServer) {
			while (networkManager.clientState!=NetworkManager.ClientStates.WaitingEnvInfo)
				yield return new WaitForEndOfFrame();
			multiplayerGadgets.ServerLoadGadgetPoints();
			yield return new WaitForSeconds(1f);
			networkManager.networkView.RPC("FirstGadgetGenerated",RPCMode.Others);
		} else {
			networkManager.networkView.RPC("ClientIsReadyForEnv",RPCMode.Server);
			yield return new WaitForEndOfFrame();
			while (!multiplayerGadgets.GadgetsLoaded())
				yield return new WaitForEndOfFrame();
		}
		// Each side spawns its own wheel in network group 0 at the shifted start point, only after
		// the environment is ready.
		Network.Instantiate(wheelMultiplayerPrefab,playerTrans.position,playerTrans.rotation,0);
		networkManager.ImReadyToStart();
		// Each side polls every frame, with no timeout, until the peer's state is ReadyToStart.
		if (Network.isServer) {
			while (networkManager.clientState!=NetworkManager.ClientStates.ReadyToStart)
				yield return new WaitForEndOfFrame();
		} else { 
			while (networkManager.serverState!=NetworkManager.ServerStates.ReadyToStart)
				yield return new WaitForEndOfFrame();
		}
		yield return null;
		// The radar is shown only when the dashboard panel is not open.
		if (!dashboardPanel.activeSelf) radarGUI.SetActive(true);
		gameController.OtherPlayerJoined();
		if (Network.isServer) multiplayerGadgets.ServerGameStarted();
	}
	
	/// <summary>
	/// Handles every network state change; the branches are tested in order and only the first
	/// match runs: local disconnect, peer abandoned, peer game ended, peer ready to restart, peer
	/// restarted, and, on the server only, client disconnected.
	/// </summary>
	public void NetworkEvents() {
		if (networkManager.networkState==NetworkManager.NetworkStates.Disconnected) {
			networkManager.NetworkEvents-=NetworkEvents;
			StopAllCoroutines();
			restartButton.SetActive(false);
			followOtherPlayerButton.SetActive(false);
			continueButton.SetActive(false);
			GlobalVariables.loading=false;
			if (otherPlayerObj!=null) {
				otherPlayerObj.gameObject.SetActive(false);
				// When following, the listener returns to the local wheel and the light and camera
				// anchors are unparented before the other wheel is hidden, then the dashboard is
				// shown again.
				if (followingOtherPlayer) {
					playerTrans.GetComponent<AudioListener>().enabled=true;
					otherPlayerObj.GetComponent<AudioListener>().enabled=false;
					mainLight.parent=cameraScript.cameraPosition.parent=
						cameraScript.cameraLookAt.parent=null;
					mainLight.light.enabled=true;
					ShowDashboardMenu();
				}
			}
			if (myPlayerObj!=null) myPlayerObj.StopSync();
			gameController.PauseTheGame();
			pauseMessage.text="Connection lost.";
			if (gameController.countDownController!=null) Destroy(gameController.countDownController.gameObject);
			radarGUI.SetActive(false);
			multiplayerGadgets.GameEnded();
		} else if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.Abandoned) ||
		           (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.Abandoned)) {
			// The message depends on the local state: with both players still running the local
			// player gets his distance; otherwise it goes to the dashboard when following, to the
			// pause text when waiting to restart, or to a notification.
			otherPlayerAbandoned=true;
			restartButton.SetActive(false);
			followOtherPlayerButton.SetActive(false);
			if (!gameEnded && !otherPlayerLost) {
				notificationsControl.ShowNotification(networkManager.OtherPlayerName+" abandoned, you got his distance!",true,true);
			} else if (followingOtherPlayer) {
				ShowDashboardMenu();
				pauseMessage.text=networkManager.OtherPlayerName+" abandoned!";
			} else if (restartGame) {
				pauseMessage.text=networkManager.OtherPlayerName+" abandoned!";
				if (notificationsControl.audio) notificationsControl.audio.Play();
			} else {
				notificationsControl.ShowNotification(networkManager.OtherPlayerName+" abandoned!",true,true);
				GlobalVariables.loading=false;
			}
			if (otherPlayerObj!=null) {
				otherPlayerObj.gameObject.SetActive(false);
				if (followingOtherPlayer) {
					playerTrans.GetComponent<AudioListener>().enabled=true;
					otherPlayerObj.GetComponent<AudioListener>().enabled=false;
					mainLight.parent=cameraScript.cameraPosition.parent=
						cameraScript.cameraLookAt.parent=null;
					mainLight.light.enabled=true;
				}
			}
			if (myPlayerObj!=null) myPlayerObj.StopSync();
			radarGUI.SetActive(false);
			multiplayerGadgets.GameEnded();
			// Unsubscribes, disconnects according to role and unregisters, so no further events
			// reach this controller.
			networkManager.NetworkEvents-=NetworkEvents;
			if (Network.isServer) {
				networkManager.DisconnectServer();
			} else 
				networkManager.DisconnectClient();
			networkManager.multiPlayerController=null;
		} else if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.GameEnded) ||
		           (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.GameEnded)) {
			// If the local game has also ended, restart is offered and the other wheel's
			// AudioSource is destroyed; otherwise the local player keeps running with gadgets
			// stopped.
			otherPlayerLost=true;
			if (gameEnded) {
				restartButton.SetActive(true);
				followOtherPlayerButton.SetActive(false);
				Destroy(otherPlayerObj.audio);
				if (myPlayerObj!=null) myPlayerObj.StopSync();
				if (followingOtherPlayer) ShowDashboardMenu(); else GlobalVariables.loading=false;
				radarGUI.SetActive(false);
				notificationsControl.ShowNotification(networkManager.OtherPlayerName+" lost.",true,true);
			} else {
				multiplayerGadgets.GameEnded();
				notificationsControl.ShowNotification(networkManager.OtherPlayerName+" lost, you got half of his distance!",true,true);
			}
		} else if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.ReadyToRestart) ||
		           (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.ReadyToRestart)) {
			// If the local player already chose to restart, both sides agree and the restart
			// starts; otherwise the local player is only notified.
			if (restartGame) GameRestart();
			else notificationsControl.ShowNotification(networkManager.OtherPlayerName+" selected to restart! :-)",true,true);
		} else if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.Restarted) ||
		           (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.Restarted)) {
			// The peer has already committed to restarting, so this side restarts without further
			// checks.
			GameRestart();
		} else if (Network.isServer && networkManager.clientState==NetworkManager.ClientStates.Disconnected) {
			followOtherPlayerButton.SetActive(false);
			continueButton.SetActive(false);
			restartButton.SetActive(false);
			gameController.PauseTheGame();
			pauseMessage.text="Connection lost.";
			networkManager.NetworkEvents-=NetworkEvents;
			networkManager.DisconnectServer();
			if (gameController.countDownController!=null) Destroy(gameController.countDownController.gameObject);
			// Unlike the local disconnect branch, this one also destroys the local networked
			// wheel.
			if (myPlayerObj!=null) Destroy(myPlayerObj.gameObject);
			if (otherPlayerObj!=null) {
				otherPlayerObj.gameObject.SetActive(false);
				if (followingOtherPlayer) {
					playerTrans.GetComponent<AudioListener>().enabled=true;
					otherPlayerObj.GetComponent<AudioListener>().enabled=false;
					mainLight.parent=cameraScript.cameraPosition.parent=
						cameraScript.cameraLookAt.parent=null;
					mainLight.light.enabled=true;
					ShowDashboardMenu();
				}
			}
			radarGUI.SetActive(false);
			multiplayerGadgets.GameEnded();
		}
	}

	/// <summary>
	/// Unsubscribes first, so later state changes no longer run NetworkEvents; if the peer already
	/// abandoned it leaves at once, otherwise it sends OtherPlayerAbandoned with its distance (when
	/// still connected) and leaves after a 2-second Invoke with the loading icon shown.
	/// </summary>
	public void AbandonTheGame() {
		networkManager.NetworkEvents-=NetworkEvents;
		playerTrans.GetComponent<Wheel>().dischargeAlwaysBattery=false;
		restartButton.SetActive(false);
		abandonButton.SetActive(false);
		followOtherPlayerButton.SetActive(false);
		continueButton.SetActive(false);
		multiplayerGadgets.GameEnded();
		if (otherPlayerObj!=null && followingOtherPlayer) {
			playerTrans.GetComponent<AudioListener>().enabled=true;
			otherPlayerObj.GetComponent<AudioListener>().enabled=false;
			mainLight.parent=cameraScript.cameraPosition.parent=
				cameraScript.cameraLookAt.parent=null;
			mainLight.light.enabled=true;
			ShowDashboardMenu();
		}
		if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.Abandoned) ||
		    (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.Abandoned)) {
			GameAbandoned();
		} else {
			if (myPlayerObj!=null) myPlayerObj.StopSync();
			pauseMessage.text="Abandoning the game...";
			GlobalVariables.LoadingIcon.SetActive(true);
			if (networkManager.networkState!=NetworkManager.NetworkStates.Disconnected) networkManager.networkView.RPC("OtherPlayerAbandoned",RPCMode.Others,speedometer.GetDistance);
			Invoke("GameAbandoned",2);
		}
	}
	
	/// <summary>
	/// Disconnects according to role, unregisters and returns to the menu.
	/// </summary>
	void GameAbandoned() {
		GlobalVariables.LoadingIcon.SetActive(false);
		if (Network.isServer) networkManager.DisconnectServer(); 
		else networkManager.DisconnectClient();
		networkManager.multiPlayerController=null;
		GlobalVariables.SplashScreen.GoMenu();
	}

	public void DistanceFromOtherPlayer(float distance) {
		metersFromOtherPlayer=distance;
	}
	
	/// <summary>
	/// Win example: own 1530 m plus 470 m from the peer is 2000 m, times 0.01 gives 20 points. Lose
	/// example: 1530 m gives a half distance of 765 m and floor(1530 × 0.005) = 7 points.
	/// </summary>
	public void Dashboard() {
		if (gameEnded) return;
		playerTrans.GetComponent<Wheel>().dischargeAlwaysBattery=false;
		gameController.PauseTheGame();
		gameEnded=true;
		if (endGameAudio) endGameAudio.Play();
		radarGUI.SetActive(false);
		if (otherPlayerAbandoned || otherPlayerLost) {
			// PLAYER WIN
			int totalPoints=Mathf.FloorToInt((speedometer.GetDistance+metersFromOtherPlayer)*0.01f);
			pauseMessage.text="You WIN!\nYour distance: "+Mathf.FloorToInt(speedometer.GetDistance)+" m"+
				"\nOther player: "+Mathf.FloorToInt(metersFromOtherPlayer)+" m"+
				"\nTotal distance: "+Mathf.FloorToInt(speedometer.GetDistance+metersFromOtherPlayer)+" m"+
				"\nTotal: "+totalPoints+" points.";
			pauseMessage.alignment=TextAnchor.MiddleLeft;
			StorePoints(true,speedometer.GetDistance,totalPoints);
			// A winner against a peer who lost (not abandoned) is offered a restart and sends
			// OtherPlayerLost with 0 metres; the losing branch sends half its own distance
			// instead.
			if (!otherPlayerAbandoned) {
				restartButton.SetActive(true);
				networkManager.networkView.RPC("OtherPlayerLost",RPCMode.Others,0f);
			}
			if (otherPlayerLost && myPlayerObj!=null) myPlayerObj.StopSync();
		} else {
			// PLAYER LOSE
			int halfDistanceInMeters=Mathf.FloorToInt(speedometer.GetDistance*0.5f);
			int totalPoints=Mathf.FloorToInt(speedometer.GetDistance*0.005f);
			pauseMessage.text="You LOSE!\nHalf of your distance goes to "+networkManager.OtherPlayerName+"."+
				"\nYour distance: "+Mathf.FloorToInt(speedometer.GetDistance)+" m"+
				"\nHalf distance: "+halfDistanceInMeters+" m"+
				"\nTotal: "+totalPoints+" points.";
			pauseMessage.alignment=TextAnchor.MiddleLeft;
			// The loser may watch the other player, who is still running.
			followOtherPlayerButton.SetActive(true);
			networkManager.networkView.RPC("OtherPlayerLost",RPCMode.Others,speedometer.GetDistance*0.5f);
			StorePoints(false,speedometer.GetDistance,totalPoints);
		}
		continueButton.SetActive(false);
		if (myPlayerObj!=null) myPlayerObj.Dashboard();
		multiplayerGadgets.GameEnded();
	}
	
	/// <summary>
	/// The warning depends on whether the peer is still running and would receive the distance if
	/// the local player abandons.
	/// </summary>
	public void GamePaused() {
		if (otherPlayerLost || otherPlayerAbandoned) {
			pauseMessage.text="If you abandon you'll lose your 'distance score'.";
		} else {
			pauseMessage.text="You are in pause but "+networkManager.OtherPlayerName+" can still run,\nif you abandon you'll give your 'distance score' to him.";
		}
		radarGUI.SetActive(false);
	}
	
	/// <summary>
	/// The radar returns only while the match is still running, the peer has not abandoned and the
	/// peer's wheel exists.
	/// </summary>
	public void GameContinue() {
		if (!gameEnded && !otherPlayerAbandoned)
			if (otherPlayerObj!=null) radarGUI.SetActive(true);
	}
	
	/// <summary>
	/// On the first call the light and camera anchors are reparented to the other wheel keeping
	/// their local offsets, the camera snaps to its anchor, the listener moves and the peer is told
	/// with IAmFollowed; later calls only switch panels.
	/// </summary>
	public void FollowPlayer() {
		if (!followingOtherPlayer) {
			followingOtherPlayer=true;
			mainLight.SetParent(otherPlayerObj.transform,false);
			cameraScript.cameraPosition.SetParent(otherPlayerObj.transform,false);
			cameraScript.cameraLookAt.SetParent(otherPlayerObj.transform,false);
			cameraScript.transform.position=cameraScript.cameraPosition.position;
			cameraScript.transform.rotation=cameraScript.cameraPosition.rotation;
			playerTrans.GetComponent<AudioListener>().enabled=false;
			otherPlayerObj.gameObject.AddComponent<AudioListener>();
			otherPlayerObj.networkView.RPC("IAmFollowed",RPCMode.Others);
			otherPlayerObj.Following();
		}
		backButton.SetActive(true);
		popUpBG.SetActive(false);
		dashboardPanel.SetActive(false);
	}
	
	void ShowDashboardMenu() {
		backButton.SetActive(false);
		popUpBG.SetActive(true);
		dashboardPanel.SetActive(true);
	}
	
	/// <summary>
	/// The back button is active only while following, so this returns from the follow view to the
	/// dashboard.
	/// </summary>
	public void BackButtonPressed() {
		if (backButton.activeSelf) ShowDashboardMenu();
	}
	
	/// <summary>
	/// If the peer is already ready to restart, it is told with OtherPlayerRestarting and both
	/// restart; otherwise restartGame is set, the peer is asked, and NetworkEvents finishes the
	/// handshake once the peer answers.
	/// </summary>
	public void RestartTheGame() {
		if ((Network.isServer && networkManager.clientState==NetworkManager.ClientStates.ReadyToRestart) || 
		    (Network.isClient && networkManager.serverState==NetworkManager.ServerStates.ReadyToRestart)) {
			networkManager.networkView.RPC("OtherPlayerRestarting",RPCMode.Others);
			GameRestart();
		} else {
			restartGame=true;
			networkManager.networkView.RPC("OtherPlayerFeelLikeToRestart",RPCMode.Others);
			if (followingOtherPlayer) ShowDashboardMenu();
			restartButton.SetActive(false);
			pauseMessage.text="Waiting "+networkManager.OtherPlayerName+" to start the game...";
			GlobalVariables.loading=false;
		}
	}
	
	/// <summary>
	/// Stops syncing, unsubscribes from network events and reloads the game through
	/// SplashScreen.StartGame after a one-second Invoke.
	/// </summary>
	void GameRestart() {
		if (myPlayerObj!=null) myPlayerObj.StopSync();
		GlobalVariables.loading=true;
		GlobalVariables.LoadingIcon.SetActive(true);
		pauseMessage.text="Restarting...";
		restartButton.SetActive(false);
		abandonButton.SetActive(false);
		if (followingOtherPlayer) ShowDashboardMenu();
		networkManager.NetworkEvents-=NetworkEvents;
		Invoke("GameRestartDelay",1);
	}
	
	void GameRestartDelay() {
		GlobalVariables.LoadingIcon.SetActive(false);
		GlobalVariables.SplashScreen.StartGame();
	}

	/// <summary>
	/// Local teleports are sent to the peer unless the network is disconnected or the peer has
	/// abandoned.
	/// </summary>
	public void MyPlayerGotATeleport(Vector3 newPosition, Quaternion newRotation) {
		if (networkManager.networkState==NetworkManager.NetworkStates.Disconnected || otherPlayerAbandoned) return;
		multiplayerEffects.networkView.RPC("OtherPlayerGotATeleport",RPCMode.Others,newPosition,newRotation);
	}
	
	/// <summary>
	/// Adds this match to the running totals in the PreviewLabs PlayerPrefs and flushes them. The
	/// Google Play calls receive the accumulated points: with 40 stored and 20 earned, 60 is used.
	/// They run only while authenticated.
	/// </summary>
	void StorePoints(bool winner, float distance, int points) {
		PlayerPrefs.SetFloat("TotalDistance",PlayerPrefs.GetFloat("TotalDistance",0)+distance);
		int currentPoints=PlayerPrefs.GetInt("MultiplayerPoints",0)+points;
		PlayerPrefs.SetInt("MultiplayerPoints",currentPoints);
		
		PlayerPrefs.SetFloat("PlayedTime",PlayerPrefs.GetFloat("PlayedTime",0)+speedometer.GetPlayedTime);
		if (winner) PlayerPrefs.SetInt("MultiplayerWon",PlayerPrefs.GetInt("MultiplayerWon",0)+1);
		PlayerPrefs.SetInt("MultiplayerPlayed",PlayerPrefs.GetInt("MultiplayerPlayed",0)+1);
		
		if (myGooglePlay.Authenticated) {
			myGooglePlay.UnlockAchievementMultiplayer(currentPoints);
			myGooglePlay.LeaderboardMultiplayerTotalPoints(currentPoints,points);
			myGooglePlay.LeaderboardTotalDistance(PlayerPrefs.GetFloat("TotalDistance",0));
			myGooglePlay.SaveDataToCloud();
		}
		PlayerPrefs.Flush();
	}
}
