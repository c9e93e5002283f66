/*
 * On click, shows the room-list panel and clears the global loading flag.
 */
using UnityEngine;

public class ListRoomsButton : ButtonClicksManager 
{
	public MultiplayerControl multiplayerControl;


	public override void TouchPhaseClick ()
	{
		multiplayerControl.ShowListRooms();
		GlobalVariables.loading = false;
	} // click no botão
}
