/*
 * Toggles between standard and advanced gadget controls, stored as the AdvancedControls flag, and
 * shows the matching label and description.
 */
using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;

public class JoypadControlButton : ButtonClicksManager {

	public Text textButton;
	public Text description;

	/// <summary>
	/// Called at the end of the base Awake, so the texts match the saved setting before the first
	/// click.
	/// </summary>
	public override void TouchAwake(){

		if(PlayerPrefs.GetBool("AdvancedControls",false)){                                      
			
			description.text = "The buttons are above and below the\nJoypad, swipe up or down to activate them.";	
			textButton.text = "Advanced";

		}else{

			description.text = "The buttons are on the right side of the\nscreen, touch them to activate the gadgets.";
			textButton.text = "Standard";


		}

	}

	/// <summary>
	/// The description strings repeat those in TouchAwake; a change to one must be made to both.
	/// </summary>
	public override void TouchPhaseClick(){

		if(PlayerPrefs.GetBool("AdvancedControls",false)){
			
			PlayerPrefs.SetBool("AdvancedControls", false);	

			description.text = "The buttons are on the right side of the\nscreen, touch them to activate the gadgets.";
			textButton.text = "Standard";

		}else{

			PlayerPrefs.SetBool("AdvancedControls", true);

			description.text = "The buttons are above and below the\nJoypad, swipe up or down to activate them.";	
			textButton.text = "Advanced";

		
		}

		PlayerPrefs.Flush();

		GlobalVariables.loading = false;


		
	}

}
