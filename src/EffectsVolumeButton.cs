/*
 * Cycles the stored sound-effects volume through four steps on each click and shows a texture icon
 * that matches it. TouchAwake sets the icon from the stored value at start. TouchPhaseClick
 * advances the value, saves and flushes it, and posts a ChangedSFXVolume notification.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class EffectsVolumeButton : TouchScreenButton 
{
	public GUITexture volumeIcon;
	public Texture volumeLevel0;
	public Texture volumeLevel1;
	public Texture volumeLevel2;
	public Texture volumeLevel3;
		
	/// <summary>
	/// The stored volume is matched by its invariant string form, so only exactly 0, 0.33 and
	/// 0.66 pick their icons; any other value is reset to 1.
	/// </summary>
	public override void TouchAwake()
	{
		switch (PlayerPrefs.GetFloat("SFXVolume", 1).ToString(CultureInfo.InvariantCulture))
	    {
	        case "0":
	            volumeIcon.texture = volumeLevel0;
		        break;
		    case "0.33":
		        volumeIcon.texture = volumeLevel1;
		        break;
		    case "0.66":
		        volumeIcon.texture = volumeLevel2;
		        break;
		    default:
		        volumeIcon.texture = volumeLevel3;
		        PlayerPrefs.SetFloat("SFXVolume", 1);
		        break;
		}
	}

	/// <summary>
	/// The cycle runs 0, 0.33, 0.66, 1, then back to 0. The value 0.66 has no case of its own, so
	/// it falls to the default with any unrecognised value and becomes 1.
	/// </summary>
	public override void TouchPhaseClick()
	{
        switch (PlayerPrefs.GetFloat("SFXVolume", 1).ToString(CultureInfo.InvariantCulture))
        {
            case "0":
                PlayerPrefs.SetFloat("SFXVolume", 0.33f);
                volumeIcon.texture = volumeLevel1;
                break;
            case "0.33":
                PlayerPrefs.SetFloat("SFXVolume", 0.66f);
                volumeIcon.texture = volumeLevel2;
                break;
            case "1":
                PlayerPrefs.SetFloat("SFXVolume", 0f);
                volumeIcon.texture = volumeLevel0;
                break;
            default:
                PlayerPrefs.SetFloat("SFXVolume", 1);
                volumeIcon.texture = volumeLevel3;
                break;
        }
	    PlayerPrefs.Flush();
        // VolumeSFXControl instances that listen for this notification re-read SFXVolume and apply
        // it to their AudioSource.
        NotificationCentre.PostNotification(this, "ChangedSFXVolume");
        // Clears the shared loading flag once the click has been handled.
        GlobalVariables.loading = false;
	}
}
