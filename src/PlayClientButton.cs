/*
 * On click, tells the room list to start the game as the joined client.
 */
using UnityEngine;

public class PlayClientButton : ButtonClicksManager 
{
	public MultiplayerRoomList multiplayerRoomList;


	public override void TouchPhaseClick ()
	{
		multiplayerRoomList.PlayClient();
	} // click no botão
}
