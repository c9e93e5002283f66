/*
 * Builds the end-of-run results screen. Awake writes the run into PlayerPrefs: per-level flags,
 * records, totals, experience level, leaderboards and the rating counter. ShowDashBoard then
 * counts speed and distance up with sound and reveals record badges one at a time. Update lets a
 * tap or Escape skip to the final state, and Escape after that goes home. Input stays locked
 * through GlobalVariables.loading from Awake until the results are fully shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PreviewLabs;


public class DashboardControl : MonoBehaviour {

	public Speedometer speedometer;
	public GameController gameController;
	public SpeedUpController speedUpController;

	public Text speedText;
	public Text distanceText;
	public Sprite textureExp;
	public Sprite textureDistance;
	public Sprite textureSpeed;
	public Image imageExp;
	public Image imageDistance;
	public Image imageSpeed;
	public AudioClip countingSound;
	public AudioClip recordSound;
	public GameObject restartButton;
	public GameObject menuButton;
	public GameObject rateItButton;
	public GameObject statsArea;
	public GameObject rateArea;
	public Text tutorialMessage;

	/// <summary>
	/// Set in Awake once the rating counter has reached 10; shown together with the restart and
	/// menu buttons.
	/// </summary>
	bool showRateItButton;

	float maxSpeed;
	float distance;
	/// <summary>
	/// Counting progress stepped by ShowDashBoard; Update also uses it so skipping is allowed only
	/// after counting has begun.
	/// </summary>
	float timerCounting;
	bool showNewExpLevel;
	bool showNewDistance;
	bool showNewSpeed;
	/// <summary>
	/// True until the final results are shown by either ShowDashBoard or the skip in Update; it
	/// decides what Escape does.
	/// </summary>
	bool showingResult = true;

	MyGooglePlay myGooglePlay;

	void Awake () {

		myGooglePlay = GameObject.FindWithTag(TagNames.GooglePlay).GetComponent<MyGooglePlay>();

		GlobalVariables.loading = true;

		speedText.text = "0.00 Km/h";
		distanceText.text = "0 m";
		
		maxSpeed = speedometer.GetMaxSpeed;
		distance = speedometer.GetDistance;

		// Level 0 takes the tutorial branch below; any other level records the run and indexes the
		// per-level flag strings, so it must lie between 1 and their length (10 for the default
		// strings).
		if((int)GlobalVariables.levelLoaded != 0){
			
			if(gameController.lapCompleted){
				string laps  = PlayerPrefs.GetString("LapsCompleted", "0000000000");
				// Sets this level's character to 1 by removing and reinserting it, e.g. level 3
				// turns 0000000000 into 0010000000.
				laps = laps.Remove((int)GlobalVariables.levelLoaded - 1,1);
				laps = laps.Insert((int)GlobalVariables.levelLoaded - 1, "1");
				PlayerPrefs.SetString("LapsCompleted", laps);
			}
			
			if(speedUpController.NoLimitSpeedReached){
				string noLimitSpeed  = PlayerPrefs.GetString("UnlimitedSpeed", "0000000000");
				noLimitSpeed = noLimitSpeed.Remove((int)GlobalVariables.levelLoaded - 1,1);
				noLimitSpeed = noLimitSpeed.Insert((int)GlobalVariables.levelLoaded - 1, "1");
				PlayerPrefs.SetString("UnlimitedSpeed", noLimitSpeed);
			}

			if(maxSpeed > PlayerPrefs.GetFloat("MaxSpeed", 0)){
				//this is needed, for the first play first time maxspeed was at 0 it's not a new record is the first run
				if(PlayerPrefs.GetFloat("MaxSpeed", 0) > 1f){
					showNewSpeed = true;
				}
				PlayerPrefs.SetFloat("MaxSpeed", maxSpeed);
			}
			
			if(distance > PlayerPrefs.GetFloat("MaxDistance", 0)){
				//this is needed, for the first play first time maxdistance was at 0 it's not a new record is the first run
				if(PlayerPrefs.GetFloat("MaxDistance", 0) > 1f){
					showNewDistance = true;
				}
				PlayerPrefs.SetFloat("MaxDistance", distance);
			}
		
			// Played time and total distance add this run's values, while seconds over 100 km/h
			// keep only the best run.
			PlayerPrefs.SetFloat("PlayedTime",PlayerPrefs.GetFloat("PlayedTime",0) + speedometer.GetPlayedTime);
			
			PlayerPrefs.SetFloat("TotalDistance", PlayerPrefs.GetFloat("TotalDistance",0) + distance);
			
			if(speedometer.GetSecondsOver100 > PlayerPrefs.GetFloat("SecondsOver100Kmh", 0)){
				PlayerPrefs.SetFloat("SecondsOver100Kmh", speedometer.GetSecondsOver100);
			}




			// Reads TotalDistance after this run was added. The level rises by one only while
			// below 10, and only when both the lifetime total and this run's distance pass the
			// thresholds from gameController; the clamp caps the stored level at 10.
			if(gameController.PlayerExpLevel < 10 && PlayerPrefs.GetFloat("TotalDistance",0) > gameController.TotalDistanceForNextLevelUp && distance > gameController.BestDistanceForNextLevelUp){
			
				PlayerPrefs.SetInt("PlayerExpLevel", Mathf.Clamp(PlayerPrefs.GetInt("PlayerExpLevel") + 1, 0, 10));
				showNewExpLevel = true;
			
			}



			if(myGooglePlay.Authenticated){

				myGooglePlay.SyncAchievements();

				myGooglePlay.LeaderboardMaxSpeed(maxSpeed);
				myGooglePlay.LeaderboardMaxDistance(distance);
				myGooglePlay.LeaderboardTotalDistance(PlayerPrefs.GetFloat("TotalDistance",0));
				myGooglePlay.LeaderboardTime100Kmh(speedometer.GetSecondsOver100);

				myGooglePlay.SaveDataToCloud();
				
			}


			if(!PlayerPrefs.GetBool("NeverAskRating", false)){

				// The counter starts at 5 and rises by one per recorded run until it reaches 10,
				// when the rate button is offered. A new player reaches 10 after five runs and
				// sees the button on the sixth; after a reset to 0 it returns on the eleventh.
				int counter = PlayerPrefs.GetInt("AskToRateCounter", 5);

				if(counter < 10){
					PlayerPrefs.SetInt("AskToRateCounter", counter + 1);
				}else{
					showRateItButton = true;
				}

			}

			PlayerPrefs.Flush();

		}else{
			imageExp.gameObject.SetActive(false);
			imageDistance.gameObject.SetActive(false);
			imageSpeed.gameObject.SetActive(false);
			
			tutorialMessage.gameObject.SetActive(true);
			
			if(gameController.tutorialCompletedThisRound){
				tutorialMessage.text = "Tutorial Completed!\nNow you can start\nplaying seriously!";
				PlayerPrefs.SetBool("TutorialDone", true);
				if(myGooglePlay.Authenticated){
					myGooglePlay.SaveDataToCloud();
				}
				PlayerPrefs.Flush();
			}
			else{
				tutorialMessage.text = "Come on man!\nNot quite there yet!\nTry again!";
			}
		}
			
		// ShowDashBoard waits for this clip to end before counting.
		audio.Play ();

		// Started by name so Update can stop it by the same name.
		StartCoroutine("ShowDashBoard");
	}


	void Update(){

		// Skipping opens after the second counting step, when timerCounting goes from 0.075 to
		// 0.15.
		if(timerCounting > 0.1f && showingResult){
			
			if((Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended) || Input.GetKeyDown(KeyCode.Escape)){
				
				StopCoroutine("ShowDashBoard");
				audio.Stop();
				audio.clip = countingSound;
				audio.Play();
				
				// Truncates rather than rounds to two decimals: 123.456 becomes 12345 * 0.01,
				// shown as 123.45.
				speedText.text = (Mathf.FloorToInt(maxSpeed * 100) * 0.01).ToString("0.00") + " Km/h";
				distanceText.text = Mathf.FloorToInt(distance).ToString() + " m";
				
				if(showNewExpLevel){
					imageExp.overrideSprite = textureExp;
					imageExp.color = new Color(1,1,1,1);
				}
				
				if(showNewDistance){
					imageDistance.overrideSprite = textureDistance;
					imageDistance.color = new Color(1,1,1,1);
				}
				
				if(showNewSpeed){
					imageSpeed.overrideSprite = textureSpeed;
					imageSpeed.color = new Color(1,1,1,1);
				}
				
				restartButton.SetActive(true);
				menuButton.SetActive(true);
				showingResult = false;

				rateItButton.SetActive(showRateItButton);
				
				GlobalVariables.loading = false;

				// Returning keeps the same Escape press from also reaching the home check below,
				// which would now see showingResult false.
				return;
				
			}
			
		}

		// Relocks input before the state change so no button fires during the transition.
		if(Input.GetKeyDown(KeyCode.Escape) && !showingResult){
			GlobalVariables.loading = true;
			gameController.SetGameState(GlobalVariables.GameStates.Home);
		}

	}



	IEnumerator ShowDashBoard(){

		while(audio.isPlaying){
			yield return null;
		}

		audio.clip = countingSound;

		//the counting pattern

		while(timerCounting < 1){
			
			// Fourteen steps of 0.075 reach 1.05, about 1.4 s at 0.1 s each; Mathf.Lerp clamps t
			// to 1, so the last step shows the full values.
			timerCounting+=0.075f;
			
			speedText.text = Mathf.Lerp(0,maxSpeed, timerCounting).ToString("0.00") + " Km/h";
			distanceText.text = Mathf.FloorToInt(Mathf.Lerp(0,distance, timerCounting)).ToString() + " m";
			
			audio.Play();
			
			yield return new WaitForSeconds(0.1f);
		}

		//finish the last count
		while(audio.isPlaying){
			yield return null;
		}
			
		// Redraws the final values with the same truncation as the skip path, since the counting
		// steps format with rounding.
		speedText.text = (Mathf.FloorToInt(maxSpeed * 100) * 0.01).ToString("0.00") + " Km/h";
		distanceText.text = Mathf.FloorToInt(distance).ToString() + " m";

			// Each earned badge plays the record sound and waits for it to end before the next, in
			// the order experience, distance, speed.
			if(showNewExpLevel){
				
				audio.clip = recordSound;
				audio.Play();
				
				imageExp.overrideSprite = textureExp;
				imageExp.color = new Color(1,1,1,1);
			}
			
		while(audio.isPlaying){
			yield return null;
		}
		
			if(showNewDistance){
				
				audio.clip = recordSound;
				audio.Play();
				
				imageDistance.overrideSprite = textureDistance;
				imageDistance.color = new Color(1,1,1,1);
			}
			
		while(audio.isPlaying){
			yield return null;
		}
		
			if(showNewSpeed){
				
				audio.clip = recordSound;
				audio.Play();
				
				imageSpeed.overrideSprite = textureSpeed;
				imageSpeed.color = new Color(1,1,1,1);
			}

		while(audio.isPlaying){
			yield return null;
		}

		// Same end state as the skip branch in Update; a change here belongs there too.
		restartButton.SetActive(true);
		menuButton.SetActive(true);

		showingResult = false;

		rateItButton.SetActive(showRateItButton);

		GlobalVariables.loading = false;

		
	}


	//for the buttons

	public void ShowRateButtons(){

		// Flips both panels, so they swap only while exactly one of them is active.
		rateArea.SetActive(!rateArea.activeSelf);
		statsArea.SetActive(!statsArea.activeSelf);


	}
	/// <summary>
	/// Resetting to 0 brings the prompt back after ten more recorded runs, unless NeverAskRating is
	/// set meanwhile.
	/// </summary>
	public void RateIt(){

		PlayerPrefs.SetInt("AskToRateCounter", 0);
		PlayerPrefs.Flush();

		Application.OpenURL("market://details?id=" + "com.welvovio.speedywheel");

		rateItButton.SetActive(false);
		statsArea.SetActive(true);
		rateArea.SetActive(false);

	
	}
	/// <summary>
	/// Makes Awake skip the rating counter on every later run.
	/// </summary>
	public void NeverAskRating(){
	
		PlayerPrefs.SetBool("NeverAskRating", true);
		PlayerPrefs.Flush();

		rateItButton.SetActive(false);
		statsArea.SetActive(true);
		rateArea.SetActive(false);

	}
	public void AskRatingLater(){

		PlayerPrefs.SetInt("AskToRateCounter", 0);
		PlayerPrefs.Flush();

		rateItButton.SetActive(false);
		statsArea.SetActive(true);
		rateArea.SetActive(false);
	
	}



}
