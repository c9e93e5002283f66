/*
 * Binds a UI slider to one or more stored volume settings, chosen by the three flags. Awake loads
 * each stored value into the slider before adding the listener, so the initial value does not call
 * VolumeChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SoundsVolumeSlider : MonoBehaviour 
{
	public bool soundTrack;
	public bool effects;
	public bool engine;
	private AudioSource soundTrackMusic;
	
	void Awake()
	{
		if (soundTrack)
		{
			soundTrackMusic = GameObject.FindWithTag(TagNames.GameController).audio;
			gameObject.GetComponent<Slider>().value = PlayerPrefs.GetFloat("SoundtrackVolume", 0.6f);
		}
		if (effects)
		{
			gameObject.GetComponent<Slider>().value = PlayerPrefs.GetFloat("SFXVolume", 1);
		}
		if (engine)
		{
			gameObject.GetComponent<Slider>().value = PlayerPrefs.GetFloat("EngineVolume", 0.8f);
		}
		gameObject.GetComponent<Slider>().onValueChanged.AddListener(VolumeChanged);
	}
	
	public void VolumeChanged(float value)
	{
		if (soundTrack)
		{
			PlayerPrefs.SetFloat("SoundtrackVolume", value);
			// The soundtrack starts when the slider moves above zero and stops only at exactly
			// zero, so only the slider's minimum silences playback.
			if (value > 0 && !soundTrackMusic.isPlaying)
			{
				soundTrackMusic.Play();
			}
			if (value == 0 && soundTrackMusic.isPlaying)
			{
				soundTrackMusic.Stop();
			}
		}
		if (effects)
		{
		PlayerPrefs.SetFloat("SFXVolume", value);
			NotificationCentre.PostNotification(this, "ChangedSFXVolume");
			audio.Play();
		}
		
		if (engine)
		{
			PlayerPrefs.SetFloat("EngineVolume", value);
			if (!audio.isPlaying)
			{
				audio.Play();
			}
		}
	}
}
