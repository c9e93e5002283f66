/*
 * Drives the main menu. Awake sets up splash audio, the click sound and the Google Play helper,
 * and Start fades the splash screen out. SetGameState shows the chosen panel and records it in
 * gameState. BackButton, called from Escape or the UI, returns to Home, or from Home opens the
 * exit prompt. HideAnyMenu uses gameState to know which panel to hide, so gameState must match the
 * panel that is showing.
 */
using UnityEngine;
using PreviewLabs;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	
	public GameObject menuHome, menuControls, menuStats, menuExit, menuGoogle, menuInfo, menuGadgets, menuSounds, menuLevels, menuMultiplayer;
	public MultiplayerCreateRoomPanel multiplayerCreateRoomPanel;
	public MultiplayerRoomList multiplayerRoomList;
	
	private GlobalVariables.GameStates gameState ;
	private AudioSource clickSound;
	
	void Awake()
	{
		GlobalVariables.SplashScreen.SetUp (gameObject.GetComponent<AudioSource>(), PreviewLabs.PlayerPrefs.GetFloat("SoundtrackVolume", 0.6f), true);
		// If no object has the click-sound tag, this line throws and Awake stops.
		clickSound = GameObject.FindWithTag (TagNames.SoundClick).GetComponent<AudioSource>();
		
		if(!GameObject.FindWithTag(TagNames.GooglePlay))
			Instantiate(Resources.Load ("MyGooglePlay"));

		Input.simulateMouseWithTouches = true;
	}

	void Start()
	{
		GlobalVariables.SplashScreen.FadeOut ();
	}

	public void SetGameState(GlobalVariables.GameStates newState)
	{
		switch (newState)
		{
			case GlobalVariables.GameStates.Multiplayer:
			// Choosing Multiplayer while already in it only clears loading and leaves the panels
			// as they are.
			if(gameState == newState)
			{
				GlobalVariables.loading = false;
				return;
			}
			
			HideAnyMenu();
			GlobalVariables.loading = false;
			menuMultiplayer.SetActive(true);
			
			break;
			
			
			
			
			// This case and the sub-menu cases below hide only menuHome, so they expect to be
			// opened from Home.
			case GlobalVariables.GameStates.Levels:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuLevels.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Sounds:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuSounds.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Gadgets:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuGadgets.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Info:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuInfo.SetActive(true);
			break;

			case GlobalVariables.GameStates.Google:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuGoogle.SetActive(true);
			break;

			case GlobalVariables.GameStates.Stats:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuStats.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Play:
			
			// loading stays true while StartGame runs, so Escape is ignored during the switch.
			GlobalVariables.loading = true;
			GlobalVariables.SplashScreen.StartGame();
			break;
			
			
			case GlobalVariables.GameStates.Controls:
			menuHome.SetActive(false);
			GlobalVariables.loading = false;
			menuControls.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Home:
			HideAnyMenu();
			GlobalVariables.loading = false;
			menuHome.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Quit:
			
			GlobalVariables.loading = true;
			// Preferences are flushed before quitting so saved settings are written.
			PreviewLabs.PlayerPrefs.Flush();
			
			GlobalVariables.SplashScreen.QuitApplication();
			break;
			
			case GlobalVariables.GameStates.Restart:
			GlobalVariables.SplashScreen.GoMenu();
			break;
		}
		gameState = newState;
	}
	
	void Update() 
	{
		if (!GlobalVariables.loading && Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
			return;
		}
	}
	
	/// <summary>
	/// From Home, the state becomes Exit directly. A second back then takes the default branch to
	/// Home, where HideAnyMenu hides menuExit. The click plays on every press.
	/// </summary>
	public void BackButton()
	{
		clickSound.Play();
		switch (gameState)
		{
			case GlobalVariables.GameStates.Home:
			gameState = GlobalVariables.GameStates.Exit;
			menuHome.SetActive(false);
			menuExit.SetActive(true);
			break;
			
			case GlobalVariables.GameStates.Multiplayer:
			// If the create-room panel is open and CloseRoom returns true, back only closes it.
			// The state stays Multiplayer, and the return skips the loading reset at the end.
			if(multiplayerCreateRoomPanel.gameObject.activeSelf)
			{
				if(multiplayerCreateRoomPanel.CloseRoom())
				{
					return;
				}
			}
			
			if(multiplayerRoomList.gameObject.activeSelf)
			{
				
				// With the room list open, the room is left before going back to Home.
				multiplayerRoomList.LeaveRoom();
			}
			
			SetGameState(GlobalVariables.GameStates.Home);
			break;
			
			default:
			SetGameState(GlobalVariables.GameStates.Home);
			break;
		}
		// loading is cleared on every path except the early return above.
		GlobalVariables.loading = false;
	}
	
	void HideAnyMenu()
	{
		switch (gameState)
		{
			case GlobalVariables.GameStates.Controls:
			menuControls.SetActive(false);
			break;

			case GlobalVariables.GameStates.Home:
			menuHome.SetActive(false);
			break;

			case GlobalVariables.GameStates.Stats:
			menuStats.SetActive(false);
			break;

			case GlobalVariables.GameStates.Google:
			menuGoogle.SetActive(false);
			break;

			case GlobalVariables.GameStates.Exit:
			menuExit.SetActive(false);
			break;

			case GlobalVariables.GameStates.Info:
			menuInfo.SetActive(false);
			break;

			case GlobalVariables.GameStates.Gadgets:
			menuGadgets.SetActive(false);
			break;

			case GlobalVariables.GameStates.Sounds:
			// Leaving the Sounds panel flushes preferences, so volume changes are saved.
			PreviewLabs.PlayerPrefs.Flush();
			menuSounds.SetActive(false);
			break;
			
			case GlobalVariables.GameStates.Levels:
			menuLevels.SetActive(false);
			break;
			
			case GlobalVariables.GameStates.Multiplayer:
			menuMultiplayer.SetActive(false);
			break;
			
		}
	}
	
	
	//used to hide immersive ui mode
	void OnApplicationFocus(bool focusStatus)
	{
        if (focusStatus)
	    {

	    	// The current Android activity is told to enter immersive mode whenever the app
	    	// regains focus.
	    	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("ActivateImmersiveMode");
				}
			}
	    }
    }


}
