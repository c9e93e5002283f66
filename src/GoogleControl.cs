/*
 * Holds the sign-in panels and the MyGooglePlay reference that the sign-in, sign-out, achievements
 * and leaderboard buttons use through it; each enable shows the logged-in or logged-out panel from
 * the current authentication state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoogleControl : MonoBehaviour {

	public Text userName;
	public Image userImage;

	public GameObject loggedInPanel;
	public GameObject loggedOutPanel;

	[System.NonSerialized]
	public MyGooglePlay myGooglePlay;

	void Awake(){

		myGooglePlay = GameObject.FindWithTag(TagNames.GooglePlay).GetComponent<MyGooglePlay>();

	}

	void OnEnable(){

		if(myGooglePlay.Authenticated){
			ShowLoggedInPanel();
		}else{
			HydeLoggedInPanel();
		}

	}

	public void ShowLoggedInPanel(){

		loggedInPanel.SetActive(true);
		loggedOutPanel.SetActive(false);

		userName.text = myGooglePlay.UserName;

	}

	public void HydeLoggedInPanel(){

		loggedInPanel.SetActive(false);
		loggedOutPanel.SetActive(true);


	}

}
