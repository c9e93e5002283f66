/*
 * On click, leaves the joined room, starts a fresh room-list refresh, then clears the global
 * loading flag.
 */
using UnityEngine;

public class LeaveRoomButton : ButtonClicksManager 
{
	public MultiplayerRoomList multiplayerRoomList;


	public override void TouchPhaseClick ()
	{
		multiplayerRoomList.LeaveRoom();
		multiplayerRoomList.RefreshHostList();
		GlobalVariables.loading = false;
	} // click no botão
}
