/*
 * On click, switches the multiplayer menu to the chat panel and clears the global loading flag.
 */
using UnityEngine;

public class ChatButton : ButtonClicksManager 
{
	public MultiplayerControl multiplayerControl;


	public override void TouchPhaseClick ()
	{
		multiplayerControl.ShowChat();
		GlobalVariables.loading = false;
	} // click no botão
}
