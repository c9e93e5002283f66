/*
 * Sign-in button: a click either shows the logged-in panel at once or starts authentication,
 * hiding the button and showing the loading icon. The result arrives through AuthenticateCallBack
 * and is checked one second later. A sign-in by the same or first user syncs cloud data, a
 * different user first restores cloud data, and a failure logs off. Every path ends by hiding the
 * loading icon and clearing GlobalVariables.loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PreviewLabs;

public class GoogleLogin : ButtonClicksManager {

	public GoogleControl googleControl;

	public Text InfoLogIn;

	public override void TouchPhaseClick(){

		if(googleControl.myGooglePlay.Authenticated){

			GlobalVariables.loading = false;
			googleControl.ShowLoggedInPanel();

		}else{

			gameObject.GetComponent<Image>().enabled = false;
			InfoLogIn.text = "LogIn in progress...";
			GlobalVariables.LoadingIcon.SetActive(true);


			// Subscribed before Authenticate so a callback raised during that call is not missed.
			googleControl.myGooglePlay.AuthenticateCallBack += CheckLoggedIn;
			googleControl.myGooglePlay.Authenticate();
		
		}

	}

	public void CheckLoggedIn(){
		
		Invoke ("CheckLoggedInDelay",1);
		
		// Unsubscribing keeps repeated sign-in attempts from stacking handlers.
		googleControl.myGooglePlay.AuthenticateCallBack -= CheckLoggedIn;
		
	}
	
	void CheckLoggedInDelay(){
		
		if (googleControl.myGooglePlay.Authenticated){
			
			PlayerPrefs.SetInt("GoogleLoggedInCounter",2);
			
			string GoogleLastID = PlayerPrefs.GetString ("GoogleLastID", string.Empty);
			
			//if	this is the first time or no change of user or the same user just logged in

			if(GoogleLastID == googleControl.myGooglePlay.UserId || GoogleLastID == string.Empty){
						
				googleControl.myGooglePlay.SyncDataCloud(false);
			
				gameObject.GetComponent<Image>().enabled = true;
			
				InfoLogIn.text = string.Empty;
				googleControl.ShowLoggedInPanel();

				if(GoogleLastID == string.Empty){
					PlayerPrefs.SetString ("GoogleLastID", googleControl.myGooglePlay.UserId);
				}

				PlayerPrefs.Flush();
			
				GlobalVariables.LoadingIcon.SetActive(false);
			
				GlobalVariables.loading = false;
			
			}else{
				
				// A different account gets its cloud data restored before the panel appears.
				StartCoroutine(DifferentUserLoggedIn());
				
			}
			
		}else{
			
			googleControl.myGooglePlay.LogOff();
			
			PlayerPrefs.SetInt("GoogleLoggedInCounter",1);
	
			PlayerPrefs.Flush();
	
			gameObject.GetComponent<Image>().enabled = true;
			
			InfoLogIn.text = string.Empty;
			
			GlobalVariables.LoadingIcon.SetActive(false);
			
			GlobalVariables.loading = false;
			
		}
		
	}
	
	IEnumerator DifferentUserLoggedIn(){
		
		gameObject.GetComponent<Image>().enabled = false;
		
		InfoLogIn.text = "New player Logged In.\nSync in progress...";
		
		yield return null;
		
		googleControl.myGooglePlay.RestoreDataFromCloud();
		
		yield return new WaitForSeconds(0.1f);
		
		// Polls every 0.5 s with no timeout until the restore reports done.
		while(!googleControl.myGooglePlay.DataForcedToOverrideDone){
			yield return new WaitForSeconds(0.5f);
		}

		// The new ID is saved only after the restore, so an interrupted restore is treated as a
		// different user again next time.
		PlayerPrefs.SetString ("GoogleLastID", googleControl.myGooglePlay.UserId);
			
		PlayerPrefs.Flush();
		
		GlobalVariables.LoadingIcon.SetActive(false);
		
		GlobalVariables.loading = false;
		
		gameObject.GetComponent<Image>().enabled = true;
		
		InfoLogIn.text = string.Empty;

		googleControl.ShowLoggedInPanel();

	}

}
