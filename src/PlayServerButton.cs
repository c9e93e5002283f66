/*
 * On click, tells the create-room panel to start the game as host.
 */
using UnityEngine;

public class PlayServerButton : ButtonClicksManager 
{
	public MultiplayerCreateRoomPanel multyCrateRoom;


	public override void TouchPhaseClick ()
	{
		multyCrateRoom.PlayServer();
	} // click no botão
}
