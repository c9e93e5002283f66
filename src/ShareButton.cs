/*
 * Captures the screen without this button, downscales and JPEG-encodes it, and on device shares it
 * through an Android chooser. The shared text is built from the stored best distance and top
 * speed. It runs as one coroutine from the click, shows the shared loading icon while working, and
 * clears GlobalVariables.loading when done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ShareButton : ButtonClicksManager 
{
	public GameObject shareIcon;
    
    public override void TouchPhaseClick()
    {
        StartCoroutine(Share());
    }
    
    public IEnumerator Share()
    {
        gameObject.GetComponent<Image>().enabled = false;
        shareIcon.SetActive(false);
        // Waits for the end of the frame so the hidden button is absent from the captured pixels.
        yield return new WaitForEndOfFrame();
                
        Texture2D shareTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        shareTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);

        gameObject.GetComponent<Image>().enabled = true;
        shareIcon.SetActive(true);
        GlobalVariables.LoadingIcon.SetActive(true);
        shareTexture.Apply();   
  
        // Caps the long side at 1280 and keeps the ratio. For example, a 1080x2160 portrait screen
        // becomes 640x1280; smaller screens are encoded at full size.
        if (Screen.width > 1280 && Screen.width >= Screen.height)
        {
            float perc = 1280.0f / shareTexture.width;
            TextureScale.Bilinear(shareTexture, 1280, Mathf.FloorToInt(shareTexture.height * perc));
            yield return new WaitForSeconds(0.5f);
        }
        else if (Screen.height > 1280)
        {
            float perc = 1280.0f / shareTexture.height;
            TextureScale.Bilinear(shareTexture, Mathf.FloorToInt(shareTexture.width * perc), 1280);
            yield return new WaitForSeconds(0.5f);
        }

        // The texture is released once the encoder reports that the bytes are ready.
        JPGEncoder encoder = new JPGEncoder(shareTexture, 75f);
        while (!encoder.isDone) 
            yield return null;
        Destroy(shareTexture);

	if (!Application.isEditor)
	{		
	       	// This file name differs from the one used by the screenshot share, so the two files
	       	// do not overwrite each other.
	       	var destination = Path.Combine(Application.persistentDataPath, "SpeedyWheel-scores.jpg");
    	    File.WriteAllBytes(destination, encoder.GetBytes());

			// Distance is rounded to whole metres and speed to two decimals; for example, 1234.6
			// and 87.456 give 1235 and 87.46. A missing key reads as 0.
			string message = "The first 3D Racing Game with just one Wheel!\nMy best distance is " + 
			PlayerPrefs.GetFloat("MaxDistance", 0).ToString("0") + " m,\nand I reached the speed of " + 
			PlayerPrefs.GetFloat("MaxSpeed", 0).ToString("0.00")  + " Km/h!\nCan you beat me?! http://game.example/share";
			
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" +  destination);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Speedy Wheel");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Speedy Wheel");
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			// Create chooser always appears. 
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Your Records:");
			currentActivity.Call("startActivity", jChooser);
		}
		
		yield return new WaitForSeconds(0.5f);
		GlobalVariables.LoadingIcon.SetActive(false);
		GlobalVariables.loading = false;
		
    }
}
