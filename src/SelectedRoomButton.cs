using UnityEngine;

public class SelectedRoomButton : ButtonClicksManager 
{
	public MultiplayerRoomList multiplayerRoomList;
	/// <summary>
	/// The button's number among the room buttons, from 0.
	/// </summary>
	public int roomNumber;


	public override void TouchPhaseClick ()
	{
		multiplayerRoomList.ConnectRoom(roomNumber);
		GlobalVariables.loading = false;
	} // click no botão
}
