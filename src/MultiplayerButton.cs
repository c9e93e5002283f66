/*
 * On click, marks the multiplayer level as the one to load and tells the menu to enter the play
 * state.
 */
using UnityEngine;

public class MultiplayerButton : ButtonClicksManager 
{


	public override void TouchPhaseClick ()
	{
        GlobalVariables.levelLoaded = GlobalVariables.LevelsList.Multiplayer;
		menuController.SetGameState(GlobalVariables.GameStates.Play);
	} // click no botão
}
