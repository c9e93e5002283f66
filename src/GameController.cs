/*
 * Runs the in-game screen flow: once the splash screen reports it is done, it either waits for a
 * second player or starts the countdown, and when the countdown ends it starts the joypad.
 * SetGameState handles pause, dashboard, resume, restart and return to the menu, and picks the
 * multiplayer or single-player branch from GlobalVariables.levelLoaded. The Escape key and
 * BackButton move between those states based on the stored gameState. multiPlayerController is
 * fetched only in SplashScreenDone, so that call must come before any multiplayer state change.
 */
using UnityEngine;
using GooglePlayGames;
using PreviewLabs;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public int PlayerExpLevel{get{return playerExpLevel;}}
	public GameObject popUpScreen;
	public GameObject menuPause;
	public GameObject menuPauseMultiplayer, menuDashboard;
	public JoypadControl joypadControl;
	public CountDownController countDownController;
	public Wheel wheelScript;
	private GlobalVariables.GameStates gameState = GlobalVariables.GameStates.Play;
	
	private int playerExpLevel;
	public AudioSource clickSound;
	[System.NonSerialized]
	public bool tutorialCompletedThisRound;
	[System.NonSerialized]
	public bool lapCompleted;
		
	private MultiPlayerController multiPlayerController;
		
	void Awake()
	{
		// The splash screen gets this object's AudioSource and the saved soundtrack volume, which
		// defaults to 0.6 when none is stored.
		GlobalVariables.SplashScreen.SetUp (gameObject.GetComponent<AudioSource>(), PreviewLabs.PlayerPrefs.GetFloat("SoundtrackVolume", 0.6f), true);
		GlobalVariables.SplashScreen.gameController = this;


		// The level is read once here and defaults to 0. It indexes the level-up tables used by
		// the properties at the end of the class.
		playerExpLevel = PreviewLabs.PlayerPrefs.GetInt("PlayerExpLevel", 0);

		// The Google Play helper is loaded from Resources only when no object with its tag exists,
		// so reloading the scene does not create a second one.
		if(!GameObject.FindWithTag(TagNames.GooglePlay))
			Instantiate(Resources.Load ("MyGooglePlay"));

		Input.simulateMouseWithTouches = true;
	}
	
	/// <summary>
	/// In multiplayer, the single-player pause and dashboard menus are destroyed and the countdown
	/// waits for OtherPlayerJoined. Otherwise the multiplayer pause menu is destroyed and the
	/// countdown starts at once. Because of this, later code that touches a menu must stay on the
	/// same mode branch.
	/// </summary>
	public void SplashScreenDone()
	{
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
		{
			multiPlayerController = gameObject.GetComponent<MultiPlayerController>();
			
			multiPlayerController.StartCoroutine(multiPlayerController.WaitForOtherPlayer());
			Destroy(menuPause);
			Destroy(menuDashboard);
		}
		else
		{
			Destroy (menuPauseMultiplayer);
			countDownController.StartCountDown();
		}
	}
	
	public void OtherPlayerJoined()
	{
		countDownController.StartCountDown();
	}
	
	/// <summary>
	/// In multiplayer, if the stored state is already Pause, the joypad is told the game is paused
	/// again after GameSetStarted.
	/// </summary>
	public void CowntDownDone()
	{
		joypadControl.GameSetStarted();
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
		{
			wheelScript.dischargeAlwaysBattery = true;
			
			if(gameState == GlobalVariables.GameStates.Pause)
				joypadControl.GamePaused();
		}
	}
	
	/// <summary>
	/// gameState is written after the switch in every case. Restart and Home hand off to the splash
	/// screen or the multiplayer controller without touching any menu.
	/// </summary>
	public void SetGameState(GlobalVariables.GameStates newState)
	{
		switch (newState)
		{
			case GlobalVariables.GameStates.Pause:
			// audio is the legacy Unity shortcut for this object's AudioSource.
			audio.Pause ();
			popUpScreen.SetActive(true);
			
			if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			{
				joypadControl.GamePaused();
				multiPlayerController.GamePaused();
				menuPauseMultiplayer.SetActive(true);
			}
			else
			{
				NotificationCentre.PostNotification(this, "GamePaused");
				menuPause.SetActive(true);
			}
			// Clearing loading lets Update respond to Escape again.
			GlobalVariables.loading = false;
			break;
			
			case GlobalVariables.GameStates.Dashboard:
			gameState = GlobalVariables.GameStates.Dashboard;
			popUpScreen.SetActive(true);
			
			if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			{
				joypadControl.GamePaused();
				multiPlayerController.Dashboard();
				menuPauseMultiplayer.SetActive(true);
			}
			else
			{
				NotificationCentre.PostNotification(this, "GamePaused");
				menuDashboard.SetActive(true);
			}
			GlobalVariables.loading = false;
			break;
			
			case GlobalVariables.GameStates.Play:
			if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			{
				menuPauseMultiplayer.SetActive(false);
				joypadControl.GameContinue();
				multiPlayerController.GameContinue();
			}
			else
			{
				NotificationCentre.PostNotification(this, "GameContinue");
				menuPause.SetActive(false);
			}
			// The soundtrack resumes only when its volume is above zero. At 0 it stays paused.
			if(audio.volume > 0)
				audio.Play();
				
			popUpScreen.SetActive(false);
			GlobalVariables.loading = false;
			
			break;
			
			case GlobalVariables.GameStates.Restart:
			if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			{
				multiPlayerController.RestartTheGame();
			}
			else
				GlobalVariables.SplashScreen.StartGame();
			
			break;
			
			case GlobalVariables.GameStates.Home:
			GlobalVariables.SplashScreen.GoMenu();
			break;
		}
		gameState = newState;
	}
	
	void Update() 
	{
		// Escape is ignored while GlobalVariables.loading is true.
		if (!GlobalVariables.loading && Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
			return;
		}
	}
	
	/// <summary>
	/// Play goes to Pause. Pause goes back to Play only in single-player, so the back key cannot
	/// close the multiplayer pause menu. Dashboard is forwarded only in multiplayer, and only while
	/// following the other player. The click plays even when nothing changes.
	/// </summary>
	public void BackButton()
	{
		clickSound.Play();
		switch (gameState)
		{
			case GlobalVariables.GameStates.Play:
			SetGameState(GlobalVariables.GameStates.Pause);
			return;
			
			case GlobalVariables.GameStates.Pause:
			if(GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Multiplayer)
				SetGameState(GlobalVariables.GameStates.Play);
			return;
			
			case GlobalVariables.GameStates.Dashboard:
			if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			{
				if(multiPlayerController.followingOtherPlayer)
					multiPlayerController.BackButtonPressed();
			}
			
			return;
		}
	}
	
	/// <summary>
	/// Acts only from Play, so calling it while paused or on the dashboard never switches back to
	/// Play.
	/// </summary>
	public void PauseTheGame()
	{
		if(gameState == GlobalVariables.GameStates.Play)
			BackButton();
	}
		
	void OnApplicationFocus(bool focusStatus)
	{
        if (focusStatus)
	    {
	    	// When focus returns, this calls ActivateImmersiveMode on the current Android activity
	    	// through Unity's Java bridge.
	    	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("ActivateImmersiveMode");
				}
			}
	    }
    }
    
    /// <summary>
    /// In multiplayer this is always false, whatever the state. Otherwise it is true for every
    /// state except Play.
    /// </summary>
    public bool GamePaused{get{
    	if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
    		return false;
    	
    	return (gameState != GlobalVariables.GameStates.Play); 
    }}
    
    /// <summary>
    /// These index GlobalVariables tables by playerExpLevel, so each table needs an entry for every
    /// level that can be reached. For example, level 0 reads each table's first entry.
    /// </summary>
    public string SkillPlayerLevel{get{ return GlobalVariables.playerExpLevels[playerExpLevel]; }}
    public float TotalDistanceForNextLevelUp{get{return GlobalVariables.totalDistanceForNextLevelUp[playerExpLevel];}}
    public float BestDistanceForNextLevelUp{get{return GlobalVariables.bestDistanceForNextLevelUp[playerExpLevel];}}
}
