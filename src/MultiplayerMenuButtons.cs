/*
 * Tab-style buttons of the multiplayer menu. A click switches MultiplayerControl to the panel
 * matching the button's type, and that control sets these buttons back through ButtonInteractable.
 * ButtonEnabled is used by the room panels to lock tabs, greying them to 40% alpha.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Controls the behaviour of the buttons in "Chat", "Find a Room" and "Create a Room"
 * in the multiplayer menu.
 */
[RequireComponent(typeof(Button))]
public class MultiplayerMenuButtons : ButtonClicksManager 
{
	public MultiplayerControl multiplayerControl;
	public ButtonType type;
	public Image[] myImages;
	public Text[] myTexts;
	
	private Button myButton;

	
	
	public enum ButtonType
	{
	    Search,
		Create,
		Chat
	}
	
	
	/// <summary>
	/// Caches the Button that both setters below use.
	/// </summary>
	public override void TouchAwake ()
	{
		myButton = GetComponent<Button>();
	}
	
	public override void TouchPhaseClick ()
	{
		switch(type)
		{
			case ButtonType.Chat:
				multiplayerControl.ShowChat();
				break;
			case ButtonType.Search:
				multiplayerControl.ShowListRooms();
				break;
			case ButtonType.Create:
				multiplayerControl.ShowNewRoom();
				break;
		}
		
		GlobalVariables.loading = false;
	}
	
	
	/// <summary>
	/// Setting true makes the button clickable and fully opaque; setting false only blocks clicks
	/// and leaves the colors as they were.
	/// </summary>
	public bool ButtonInteractable
	{
		set
		{
			myButton.interactable = value;
			
			if(value)
				SetColor(new Color(1, 1, 1, 1));
		}
	}
	
	public bool ButtonEnabled
	{
		set
		{
			myButton.interactable = value;
			SetColor(new Color(1, 1, 1, (value) ? 1 : 0.4f));

		}
	}
	
	
	
	/// <summary>
	/// Applies one color to every listed image and text.
	/// </summary>
	private void SetColor(Color newColor)
	{
		for(int i = 0; i < myImages.Length; i++)
			myImages[i].color = newColor;
		
		for(int i = 0; i < myTexts.Length; i++)
			myTexts[i].color = newColor;
	}
}
