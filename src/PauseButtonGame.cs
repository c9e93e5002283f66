/*
 * Switches the game into the Pause state on click, and turns its own clicks off while the game is
 * paused and back on at GameContinue.
 */
using UnityEngine;

public class PauseButtonGame : TouchScreenButton 
{
	public override void TouchAwake()
	{
		blinkingButton = false;
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
	}

	public override void TouchPhaseClick()
	{
		gameController.SetGameState(GlobalVariables.GameStates.Pause);
	}
	
	public void GamePaused()
	{
		clickEnabled = false;
	}
	
	public void GameContinue()
	{
		clickEnabled = true;
	}
}
