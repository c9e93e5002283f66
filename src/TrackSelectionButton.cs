/*
 * On click, moves the shared selection icon onto this button, passes its track number to the
 * create-room panel, and clears the loading flag.
 */
using UnityEngine;

public class TrackSelectionButton : ButtonClicksManager 
{
	public MultiplayerCreateRoomPanel multiplayerCreateRoomPanel;
	public RectTransform selectionIcon;
	public int trackNumber = 1;


	public override void TouchPhaseClick ()
	{
		selectionIcon.position = gameObject.GetComponent<RectTransform>().position;
		multiplayerCreateRoomPanel.ChangeTrackSelecition(trackNumber);
		GlobalVariables.loading = false;
	} // click no botão
}
