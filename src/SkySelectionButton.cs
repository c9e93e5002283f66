/*
 * On click, moves the shared selection icon onto this button, passes its sky to the create-room
 * panel, and clears the loading flag.
 */
using UnityEngine;

public class SkySelectionButton : ButtonClicksManager 
{
	public WeatherController.SkyEnvs skySelection;
	public MultiplayerCreateRoomPanel multiplayerCreateRoomPanel;
	public RectTransform selectionIcon;


	public override void TouchPhaseClick ()
	{
		selectionIcon.position = gameObject.GetComponent<RectTransform>().position;
		multiplayerCreateRoomPanel.ChangeSkySelecition(skySelection);
		GlobalVariables.loading = false;
	} // click no botão
}
