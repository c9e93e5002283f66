/*
 * Holds static members shared by the game's scripts: a loading flag, the game state and level
 * enums, the level currently loaded, experience level names with distance thresholds, fixed effect
 * colours and a screen scaling factor. Three properties each build a SplashScreen, NetworkManager
 * or loading icon from a Resources prefab on first access and return that same instance
 * afterwards.
 */
using UnityEngine;

public class GlobalVariables {

	//Global Variables
	public static bool loading = true;
	
	public enum GameStates {
		Home,
		Play,
		Dashboard,
		Pause,
		Controls,
		Exit,
		Restart,
		Quit,
		Stats,
		Info,
		Gadgets,
		Sounds,
		Google,
		Levels,
		Multiplayer
	}
	
	public enum LevelsList {
		Tutorial,
		Level01,
		Level02,
		Multiplayer,
		Menu,
		Dashboard
	}
	
	/// <summary>
	/// Eleven names, one more than each of the two threshold arrays below, which hold ten values
	/// apiece.
	/// </summary>
	public static string[] playerExpLevels = {"Newbie",
								  "Beginner",
								  "Apprentice",
								  "Amateur",
								  "Good",
								  "Outstanding",
								  "Expert",
								  "Professional",
								  "Champion",
								  "Master",
								  "God"
								  };
								  
	public static float[] totalDistanceForNextLevelUp = {5000f,
														9000f,
														21000f,
														38000f,
														55000f,
														80000f,
														140000f,
														200000f,
														280000f,
														450000f
														};
										
	public static float[] bestDistanceForNextLevelUp = {3000f,
														6000f,
														9000f,
														12000f,
														15000f,
														20000f,
														25000f,
														30000f,
														35000f,
														40000f
														};
	
	public static LevelsList levelLoaded = LevelsList.Level01;										
	public static Color ChargingBattery {
		get {return Color.green;}
	}
	public static Color DrowningBattery {
		get {return Color.red;}
	}
	public static Color LimitSpeed {
		get {return new Color(0, 0.211f, 1, 1);}
	}
	public static Color IceFloor {
		get {return new Color(0.301f, 0.942f, 1, 1);}
	}
	public static Color BoostFloor {
		get {return new Color(1, 1, 1, 0.5f);}
	}
	public static Color InvertFloor {
		get {return Color.yellow;}
	}
	public static Color Push {
		get {return Color.red;}
	}
	
	private static SplashScreen splashScreen;
	/// <summary>
	/// The first read instantiates the SplashScreen prefab and caches its component. Unity's null
	/// check is true for destroyed objects, so a read after the instance is destroyed builds a new
	/// one.
	/// </summary>
	public static SplashScreen SplashScreen {
		get {
			if (splashScreen == null) {
				GameObject myGm = Object.Instantiate(Resources.Load("SplashScreen")) as GameObject;
				splashScreen = myGm.GetComponent<SplashScreen>();
			}

			return splashScreen;
		}
	}
	
	private static NetworkManager networkManager;
	public static NetworkManager NetworkManager {
		get {
			if (networkManager == null) {
				GameObject myGm = Object.Instantiate(Resources.Load("NetworkManager")) as GameObject;
				networkManager = myGm.GetComponent<NetworkManager>();
			}

			return networkManager;
		}
	}
	
	private static GameObject loadingIcon;
	public static GameObject LoadingIcon {
		get {
			if (loadingIcon == null) {
				loadingIcon = Object.Instantiate(Resources.Load("Loading Icon")) as GameObject;
				// The icon is parented to the object tagged BaseCanvas with worldPositionStays
				// false, so it keeps its prefab's local layout inside the canvas. That canvas must
				// exist on first access.
				loadingIcon.transform.SetParent(GameObject.FindWithTag(TagNames.BaseCanvas).transform, false);
			}
			return loadingIcon;
		}
	}
	
	/// <summary>
	/// Scales by the shorter screen side: at 1920 by 1080 the result is 1080 * 0.00125 = 1.35.
	/// </summary>
	public static float GetMinProporsion () {
		float proporsion = 0.00125F;
		
		return (Screen.width > Screen.height) ? Screen.height * proporsion : Screen.width * proporsion;
	}
}
