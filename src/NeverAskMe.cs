/*
 * Unlocks input, then has the dashboard stop all future rating requests.
 */
using UnityEngine;

public class NeverAskMe : ButtonClicksManager {

	public DashboardControl dashboardControl;

	public override void TouchPhaseClick(){

		GlobalVariables.loading = false;
		dashboardControl.NeverAskRating();
		
	}
}
