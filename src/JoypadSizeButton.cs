/*
 * Cycles the joypad size Normal, Large, Small, Normal on each click, saves it as JoypadSize,
 * scales the joypad and cursor insets from their base sizes, and shows the joypad for three
 * seconds as a preview.
 */
using UnityEngine;
using PreviewLabs;

public class JoypadSizeButton : TouchScreenButton {

	public GUITexture joyPad;
	public GUITexture steerCursor;
	public GUIText textButton;

	float joypadSize;

	float sizeSmall = 0.85f, sizeNormal = 1f, sizeBig = 1.2f;

	Rect normalSizeJoypad;
	Rect normalSizeCurson;


	public override void TouchAwake(){

		joypadSize = PlayerPrefs.GetFloat("JoypadSize", 1f);

		// Exact float comparison works because only these three constants are saved; any other
		// stored value is reset to Normal and written back.
		if(joypadSize == sizeNormal){
			textButton.text = "Normal";
		}else if(joypadSize == sizeSmall){
			textButton.text = "Small";
		}else if(joypadSize == sizeBig){
			textButton.text = "Large";
		}else{
			textButton.text = "Normal";
			joypadSize = sizeNormal;
			PlayerPrefs.SetFloat("JoypadSize", joypadSize);
			PlayerPrefs.Flush();
		}

		// Every later scale multiplies these base insets, so scaling never compounds.
		normalSizeJoypad = joyPad.pixelInset;
		normalSizeCurson = steerCursor.pixelInset;

	}

	public override void TouchPhaseClick(){

		if(joypadSize == sizeNormal){

			textButton.text = "Large";
			joypadSize = sizeBig;

		}else if(joypadSize == sizeSmall){
			textButton.text = "Normal";
			joypadSize = sizeNormal;
		}else if(joypadSize == sizeBig){
			textButton.text = "Small";
			joypadSize = sizeSmall;
		}else{
			textButton.text = "Normal";
			joypadSize = sizeNormal;
		}

		PlayerPrefs.SetFloat("JoypadSize", joypadSize);
		PlayerPrefs.Flush();

		// Each inset field is scaled, e.g. a base width of 100 becomes 120 at Large and 85 at
		// Small.
		joyPad.pixelInset = new Rect(normalSizeJoypad.x * joypadSize, normalSizeJoypad.y * joypadSize, normalSizeJoypad.width * joypadSize, normalSizeJoypad.height * joypadSize);
		steerCursor.pixelInset = new Rect(normalSizeCurson.x * joypadSize, normalSizeCurson.y * joypadSize, normalSizeCurson.width * joypadSize, normalSizeCurson.height * joypadSize);
		
		joyPad.gameObject.SetActive(true);
		// Cancelling first restarts the three-second timer on repeated clicks instead of hiding
		// early.
		CancelInvoke("HideJoypad");
		Invoke("HideJoypad", 3);

		GlobalVariables.loading = false;

	}

	void HideJoypad(){
		joyPad.gameObject.SetActive(false);
	}

	void OnDisable(){
		CancelInvoke("HideJoypad");
		joyPad.gameObject.SetActive(false);
	}




}
