/*
 * Captures the screen without its own UI, plays a fading flash, then downscales and JPEG-encodes
 * the capture. On device it hands the file to an Android share chooser. The whole sequence runs as
 * one coroutine started from the click; it shows the shared loading icon while working and clears
 * GlobalVariables.loading at the end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class ScreenshotShare : ButtonClicksManager 
{
	public Image flashTexture;
	public Image logoTexture;
	public Image buttonIcon;
	public GameObject popUpScreen;
	public GameObject continueButton;
	public GameObject menuButton;

	public override void TouchPhaseClick()
	{
		StartCoroutine(ScreenshotEncode());
	}
	
	public IEnumerator ScreenshotEncode()
	{
		// The button, logo, popup and its two buttons are hidden first so the capture does not
		// include them.
		Image myImage = gameObject.GetComponent<Image>();
		myImage.enabled = logoTexture.enabled = buttonIcon.enabled = false;
		popUpScreen.SetActive(false);
		continueButton.SetActive(false);
		menuButton.SetActive(false);
		
		// ReadPixels has to run after rendering has finished, so the capture waits for the end of
		// the frame.
		yield return new WaitForEndOfFrame();		
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		
		flashTexture.gameObject.SetActive(true);
		audio.Play();
		// Alpha drops by 0.05 per frame, which takes roughly 20 frames from 1 to below 0.05. The
		// overlay is then reset to opaque and deactivated, and that ends the loop.
		while (flashTexture.gameObject.activeSelf)
		{
			flashTexture.color = new Color(1, 1, 1, flashTexture.color.a - 0.05f);
			if (flashTexture.color.a < 0.05f)
			{
				flashTexture.color = new Color(1, 1, 1, 1);
				flashTexture.gameObject.SetActive(false);
			}
			yield return null;
		}
		
		GlobalVariables.LoadingIcon.SetActive(true);
		myImage = gameObject.GetComponent<Image>();
		myImage.enabled = logoTexture.enabled = buttonIcon.enabled = true;
		popUpScreen.SetActive(true);
		continueButton.SetActive(true);
		menuButton.SetActive(true);
		// Apply uploads the read pixels to the texture before it is scaled and encoded.
		screenTexture.Apply();	
		
		// The long side is capped at 1280 with the same ratio, e.g. 1920x1080 becomes 1280x720.
		// The width is scaled only when it is the long side, so a portrait screen is scaled by its
		// height.
		if (Screen.width > 1280 && Screen.width >= Screen.height)
		{
			float perc = 1280.0f / screenTexture.width;
			TextureScale.Bilinear(screenTexture, 1280, Mathf.FloorToInt(screenTexture.height * perc));
			yield return new WaitForSeconds(0.5f);
		}
		else if (Screen.height > 1280)
		{
			float perc = 1280.0f / screenTexture.height;
			TextureScale.Bilinear(screenTexture, Mathf.FloorToInt(screenTexture.width * perc), 1280);
			yield return new WaitForSeconds(0.5f);
		}

		// Quality is 75. isDone is polled once per frame until the encoded bytes are ready.
		JPGEncoder encoder = new JPGEncoder(screenTexture, 75f);
		while (!encoder.isDone) 
			yield return null;
		Destroy(screenTexture);

		// In the editor the file write and share intent are skipped; only the flash and the
		// loading icon run.
		if (!Application.isEditor)
		{		
			var destination = Path.Combine(Application.persistentDataPath, "SpeedyWheel-screenshot.jpg");
			File.WriteAllBytes(destination, encoder.GetBytes());
		
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "The first 3D racing game with just one Wheel!\nCan you beat me? http://game.example/share");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Speedy Wheel");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Speedy Wheel");
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			// Create chooser always appears. 
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Speedy Wheel:");
			currentActivity.Call("startActivity", jChooser);
		}
		
		yield return new WaitForSeconds(0.5f);
		GlobalVariables.LoadingIcon.SetActive(false);
		GlobalVariables.loading = false;
	}
}
