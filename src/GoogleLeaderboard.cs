/*
 * Opens the leaderboard view through the shared MyGooglePlay, then unlocks input.
 */
using UnityEngine;

public class GoogleLeaderboard : ButtonClicksManager {

	public GoogleControl googleControl;

	public override void TouchPhaseClick(){

		googleControl.myGooglePlay.ShowLeaderboard();

		GlobalVariables.loading = false;
		
	}
}
