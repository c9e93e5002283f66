using UnityEngine;
using System.Collections;

/// <summary>
/// Loads every track of the level, collects all portal exits in load order, and hands out exits
/// that never belong to the track currently enabled.
/// </summary>
public class TracksController : MonoBehaviour {
	public Transform tracksFolder;
	public NotificationsControl notificationsControl;
	public UnityEngine.UI.Image lapCompleted;

	public string trackNameEnabled = "Track01";
	private System.Collections.Generic.List<GameObject> portalExitGMs = new System.Collections.Generic.List<GameObject>();
	private GameObject[] tracksGM;
	/// <summary>
	/// Half-open window [min, max) of exit indices Random.Range may pick; it slides forward one
	/// step per call after the second call.
	/// </summary>
	private int[] exitsAvailableRange = {0, 6};
	private int counter;
	private int lastExit = -1;
	
	private GameController gameController;
	
	private NetworkManager networkManager;
	
	void Awake () {
		gameController = GetComponent<GameController>();
		// Random.Range with ints excludes the top, so this yields Track01 to Track03.
		trackNameEnabled = "Track0" + Random.Range(1, 4);
		StartCoroutine(LoadTracks());
	}
	
	IEnumerator LoadTracks () {
		yield return new WaitForEndOfFrame();
		
		//Load the tracks
		Object[] myTracks = Resources.LoadAll("Tracks/" + GlobalVariables.levelLoaded);
		
		tracksGM = new GameObject[myTracks.Length];
		
		if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Tutorial) {
			trackNameEnabled = "Track01";
		}
		
		if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer) {
			networkManager = GlobalVariables.NetworkManager;
			trackNameEnabled = "Track" + networkManager.TrackNumber.ToString("00");
		}
		
		yield return new WaitForEndOfFrame();
		
		//Loop to load all tracks
		for (int i = 0; i < myTracks.Length; i++) {
			yield return new WaitForEndOfFrame();
			
			// In multiplayer only the agreed track is instantiated; other slots of tracksGM stay
			// null.
			if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && myTracks[i].name != trackNameEnabled) {
				continue;
			}
			
			//Instantiate the track
			tracksGM[i] = Instantiate(myTracks[i]) as GameObject;
			//Replace the (Clone) name
			tracksGM[i].name = tracksGM[i].name.Replace ("(Clone)", string.Empty);
			//Set as parent the Track Folder
			tracksGM[i].transform.parent = tracksFolder;
			//Check if is not the actual track
			if (tracksGM[i].name != trackNameEnabled) {
				//Set the random rotation
				tracksGM[i].transform.rotation = Random.rotation;
			}
			
			//Loop to find the exits in each track
			foreach (Transform portalExitsGM in tracksGM[i].transform) {
				if (portalExitsGM.name == "Portal Exits") {
					foreach (Transform portalExit in portalExitsGM) {
						//Store the first exit of the enabled track
						if (lastExit == -1 && tracksGM[i].name == trackNameEnabled) {
							// Index of the enabled track's first exit, so GetLastExit has a valid
							// value before any random pick.
							lastExit = portalExitGMs.Count;
						}
						//Set the parent name
						portalExit.name = tracksGM[i].name;
						//Add the exit
						portalExitGMs.Add(portalExit.gameObject);
					}
				}
			}
		}
		
		yield return new WaitForEndOfFrame();
		
		//Repeat the first exits at the end of the list
		portalExitGMs.Add(portalExitGMs[0]);
		portalExitGMs.Add(portalExitGMs[1]);
		portalExitGMs.Add(portalExitGMs[2]);
		portalExitGMs.Add(portalExitGMs[3]);
		portalExitGMs.Add(portalExitGMs[4]);
		
		// EnableTrack reads the number after "Track", so track names must keep the "TrackNN" form
		// and load order must match that number.
		EnableTrack(trackNameEnabled, true);
		
		GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>().GameContinue();
		
		yield return new WaitForEndOfFrame();
		
		GlobalVariables.SplashScreen.FadeOut();
	}
	
	//Get the exit
	public GameObject GetRandomExit() {
		counter++;
		
		// The first two calls keep the initial window of 0 to 6.
		if (counter > 2) {
			if (exitsAvailableRange[1] < portalExitGMs.Count) {
				exitsAvailableRange[0]++;
				exitsAvailableRange[1]++;
			} else {
				// Window reached the end of the list, so it restarts at the first exits.
				exitsAvailableRange[0] = 0;
				exitsAvailableRange[1] = 6;
			}
		}
		
		bool thisOne = false;
		//Never chose a portal from the searching track
		while (!thisOne) {
			lastExit = Random.Range(exitsAvailableRange[0], exitsAvailableRange[1]);
			if (trackNameEnabled !=  portalExitGMs[lastExit].name) {
				thisOne = true;
			}
		}
		
		//Check if the wheel is near the end to go to other track
		if (!gameController.lapCompleted && lastExit >= portalExitGMs.Count - 5) {
			gameController.lapCompleted = true;
			notificationsControl.ShowNotification("Track Lap achieved!", false, false);
			lapCompleted.color = new Color(1f, 1f, 1f, 1f);
		}
		
		return portalExitGMs[lastExit];
	}
	
	public GameObject GetLastExit() {
		if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer) {
			// Upper bound is exclusive, so the last list entry is never returned here.
			return portalExitGMs[Random.Range(0,(portalExitGMs.Count-1))];
		}
		return portalExitGMs[lastExit];
	}
	
	public void ShowNewGoupAndHideOld (string portalGroupToShow) {
		//Start the fade for the new tracks
		EnableTrack(trackNameEnabled, false);
		EnableTrack(portalGroupToShow, true);
		
		trackNameEnabled = portalGroupToShow;
	}
	
	private void EnableTrack (string nameTrack,bool enabled) {
		// "Track03" gives Substring(5) = "03", index 2.
		tracksGM[int.Parse(nameTrack.Substring(5)) - 1].SetActive(enabled);
	}
}
