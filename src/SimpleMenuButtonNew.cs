/*
 * Sends its configured game state to the game controller if one is set, otherwise to the menu
 * controller.
 */
using UnityEngine;

public class SimpleMenuButtonNew : ButtonClicksManager 
{
	public GlobalVariables.GameStates clickGameState;
		
	public override void TouchPhaseClick()
	{
		if (gameController)
		{
			gameController.SetGameState(clickGameState);
		}
		else if (menuController)
		{
			menuController.SetGameState(clickGameState);
		}
	}
}
