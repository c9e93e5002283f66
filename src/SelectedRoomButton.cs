using UnityEngine;

public class SelectedRoomButton : ButtonClicksManager 
{
	public MultiplayerRoomList multiplayerRoomList;
	/// <summary>
	/// Index into the network room list.
	/// </summary>
	public int roomNumber;


	public override void TouchPhaseClick ()
	{
		multiplayerRoomList.ConnectRoom(roomNumber);
		GlobalVariables.loading = false;
	} // click no botão
}
