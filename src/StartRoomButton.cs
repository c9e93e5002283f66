/*
 * On click, asks the create-room panel to start hosting a room.
 */
using UnityEngine;

public class StartRoomButton : ButtonClicksManager 
{
	public MultiplayerCreateRoomPanel multyCrateRoom;


	public override void TouchPhaseClick ()
	{
		multyCrateRoom.StartRoom ();
	} // click no botão
}
