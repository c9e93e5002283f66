/*
 * Sign-out button: logs off, writes the same counter value as a failed sign-in, flags the user
 * image to reload, and shows the logged-out panel.
 */
using UnityEngine;
using PreviewLabs;

public class GoogleLogout : ButtonClicksManager {

	public GoogleControl googleControl;
	public GoogleUserImage userImage;

	public override void TouchPhaseClick(){

		GlobalVariables.LoadingIcon.SetActive(true);

		googleControl.myGooglePlay.LogOff();

		PlayerPrefs.SetInt("GoogleLoggedInCounter",1);

		PlayerPrefs.Flush();

		userImage.loadNewIcon = true;

		GlobalVariables.LoadingIcon.SetActive(false);

		GlobalVariables.loading = false;

		googleControl.HydeLoggedInPanel();

	}
}
