/*
 * Sets its AudioSource volume from the stored SFXVolume at start. With _destroyIfNotNeeded it
 * never follows volume changes: at volume 0 it removes itself and the AudioSource, and without
 * _autoPauseVolume it just removes itself. Otherwise it follows ChangedSFXVolume. With
 * _addObserverPause and _autoPauseVolume set, it pauses on GamePaused and resumes on GameContinue
 * only if it was playing.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

[RequireComponent(typeof(AudioSource))]
public class VolumeSFXControl : MonoBehaviour 
{
	public bool _destroyIfNotNeeded;
	public bool _addObserverPause;
	public bool _autoPauseVolume;
	private bool _wasPlaying;
	
	void Awake () 
	{
        audio.volume = PlayerPrefs.GetFloat("SFXVolume", 1);
		if (_destroyIfNotNeeded)
		{
			if (audio.volume == 0)
			{
				Destroy(this);
				Destroy(audio);
			}
			else
			{
				if (!_autoPauseVolume)
				{
					Destroy(this);
				}
				else
				{		
					if (_addObserverPause)
					{
						NotificationCentre.AddObserver(this, "GameContinue");
						NotificationCentre.AddObserver(this, "GamePaused");	
					}
				}
			}
		}
		else
		{
        	NotificationCentre.AddObserver(this, "ChangedSFXVolume");	
			if (_addObserverPause)
			{
				NotificationCentre.AddObserver(this, "GameContinue");
				NotificationCentre.AddObserver(this, "GamePaused");					
			}
		}
	}
	
	#region Pause

	public void GamePaused()
	{
		if (_autoPauseVolume)
		{
			_wasPlaying = audio.isPlaying;
			audio.Pause();
		}
	}
	
	public void GameContinue()
	{
		if (_autoPauseVolume && _wasPlaying)
		{
			audio.Play();
		}
	}
	
	#endregion
	
	private void ChangedSFXVolume()
    {
        audio.volume = PlayerPrefs.GetFloat("SFXVolume", 1);
    }
}
