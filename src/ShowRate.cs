/*
 * Unlocks input, then has the dashboard swap the stats and rating panels.
 */
using UnityEngine;

public class ShowRate : ButtonClicksManager {

	public DashboardControl dashboardControl;

	public override void TouchPhaseClick(){
		
		GlobalVariables.loading = false;

		dashboardControl.ShowRateButtons();

	}
}
