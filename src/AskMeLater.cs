/*
 * Unlocks input, then has the dashboard postpone the rating request.
 */
using UnityEngine;

public class AskMeLater : ButtonClicksManager {

	public DashboardControl dashboardControl;

	public override void TouchPhaseClick(){

		GlobalVariables.loading = false;
		dashboardControl.AskRatingLater();
		
	}
}
