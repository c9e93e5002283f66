/*
 * Touch button that toggles Android immersive mode by calling methods on the current Unity
 * activity through AndroidJavaClass, and shows the result and the screen height in its GUIText.
 */
using UnityEngine;

public class TestPlugIn : TouchScreenButton {

	private bool immersiveActive = true;
	
	public override void TouchAwake ()
	{
		blinkingButton = false;
	}

	public override void TouchPhaseClick ()
	{
		try
		{
			// On other platforms a click only clears GlobalVariables.loading.
			if(Application.platform == RuntimePlatform.Android)
			{
		       // Obtain Current Activity.
		       using(  AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
		           using(AndroidJavaObject CurrentActivity = Player.GetStatic<AndroidJavaObject>("currentActivity")){
		               // Execute Immersive Mode.
					   if(immersiveActive)
					   {
							// immersiveActive starts true, so the first click deactivates; the
							// flag flips only when the Java call returns without throwing.
							CurrentActivity.Call("DeactivateImmersiveMode");
							immersiveActive = false;
							guiText.text = "DeactivateImmersiveMode" + "\n" + Screen.height;
						}
						else
						{
							CurrentActivity.Call("ActivateImmersiveMode");
							immersiveActive = true;
							guiText.text = "ActivateImmersiveMode" + "\n" + Screen.height;
						}
						
						
		           }
		       }
			}
		}
		catch(System.Exception exp)
		{
			// Any exception from the Java bridge is shown as text, and the flag keeps its value.
			guiText.text = exp.Message;
		}
		
		GlobalVariables.loading = false;
	}
	
	public void GetCallFromJava(string textToShow)
	{
		// Replaces the displayed text with the given string.
		guiText.text = textToShow;
	}
	
}
