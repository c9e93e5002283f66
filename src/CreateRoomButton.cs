/*
 * On click, shows the create-room panel and clears the global loading flag.
 */
using UnityEngine;

public class CreateRoomButton : ButtonClicksManager 
{
	public MultiplayerControl multiplayerControl;


	public override void TouchPhaseClick ()
	{
		multiplayerControl.ShowNewRoom();
		GlobalVariables.loading = false;
	} // click no botão
}
