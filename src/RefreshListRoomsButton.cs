/*
 * On click, refreshes the room list and clears the global loading flag.
 */
using UnityEngine;

public class RefreshListRoomsButton : ButtonClicksManager 
{
	public MultiplayerRoomList multiplayerRoomList;


	public override void TouchPhaseClick ()
	{
		multiplayerRoomList.RefreshHostList();
		GlobalVariables.loading = false;
	} // click no botão
}
