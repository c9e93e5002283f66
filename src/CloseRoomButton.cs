/*
 * On click, asks the create-room panel to close its hosted room.
 */
using UnityEngine;

public class CloseRoomButton : ButtonClicksManager 
{
	public MultiplayerCreateRoomPanel multyCrateRoom;


	public override void TouchPhaseClick ()
	{
		multyCrateRoom.CloseRoom();
	} // click no botão
}
