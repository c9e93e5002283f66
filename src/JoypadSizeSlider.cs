/*
 * Lets a slider set the joypad scale, saving it as JoypadSize and previewing the joypad for three
 * seconds in place of the multiplayer button.
 */
using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;

public class JoypadSizeSlider : MonoBehaviour {

	public RectTransform joyPad;
	public GameObject multiplayerButton;

	void Awake(){

		Slider mySlider = gameObject.GetComponent<Slider>();
		// Set before the listener is added, so loading the saved value starts no preview.
		mySlider.value = PlayerPrefs.GetFloat("JoypadSize",1);
		joyPad.localScale = new Vector3(mySlider.value, mySlider.value, 1);

		mySlider.onValueChanged.AddListener(JoypadSizeChanged);


	}

	public void JoypadSizeChanged(float value){

		// Snaps values within 0.05 of 1 to exactly 1; setting the slider re-enters this method
		// once with 1.
		if(value > 0.95f && value < 1.05f){
			value = 1;
			gameObject.GetComponent<Slider>().value = 1;
		}

		PlayerPrefs.SetFloat("JoypadSize", value);
		joyPad.localScale = new Vector3(value, value, 1);

		joyPad.gameObject.SetActive(true);
		multiplayerButton.SetActive(false);
		
		CancelInvoke("HideJoypad");
		Invoke("HideJoypad", 3);

	}

	void HideJoypad(){
		joyPad.gameObject.SetActive(false);
		multiplayerButton.SetActive(true);
	}

	void OnDisable(){
		CancelInvoke("HideJoypad");
		joyPad.gameObject.SetActive(false);
		multiplayerButton.SetActive(true);
		// Changes are flushed only here, not on each slider move.
		PlayerPrefs.Flush();
	}

}
