/*
 * Opens the achievements view through the shared MyGooglePlay, then unlocks input.
 */
using UnityEngine;

public class GoogleAchivements : ButtonClicksManager{

	public GoogleControl googleControl;

	public override void TouchPhaseClick(){

		googleControl.myGooglePlay.ShowAchievements();

		GlobalVariables.loading = false;

	}
}
