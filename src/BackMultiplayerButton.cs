/*
 * On click, calls the multiplayer controller's back-button handler, then clears the global loading
 * flag.
 */
using UnityEngine;

public class BackMultiplayerButton : ButtonClicksManager 
{
	public MultiPlayerController multiplayerController;


	public override void TouchPhaseClick ()
	{
		multiplayerController.BackButtonPressed();
		GlobalVariables.loading = false;
	} // click no botão
}
