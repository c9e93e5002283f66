/*
 * Relays a click on this button to the multiplayer controller's game-abandon call.
 */
using UnityEngine;

public class AbandonButton : ButtonClicksManager 
{
	public MultiPlayerController multiplayerController;


	public override void TouchPhaseClick ()
	{
		multiplayerController.AbandonTheGame();
	} // click no botão
}
