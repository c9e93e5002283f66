/*
 * Steps the soundtrack volume through 0, 0.2, 0.6 and 1 on each click and shows a matching icon.
 * The volume is read from and written to the AudioSource on the object tagged GameController. Each
 * new level is also saved as SoundtrackVolume and flushed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SoundtrackVolumeButton : TouchScreenButton 
{
    private AudioSource soundTrack;
	public GUITexture volumeIcon;
	public Texture volumeLevel0;
	public Texture volumeLevel1;
	public Texture volumeLevel2;
	public Texture volumeLevel3;
		
	public override void TouchAwake()
	{
		// The AudioSource is cached once here and reused by every click.
		soundTrack = GameObject.FindWithTag(TagNames.GameController).audio;
        // The current volume is matched as an invariant string, so only exact 0, 0.2, 0.6 and 1
        // are recognized; anything else falls back to 0.6.
        switch (soundTrack.volume.ToString(CultureInfo.InvariantCulture))
        {
            case "0":
                volumeIcon.texture = volumeLevel0;
                break;
            case "0.2":
                volumeIcon.texture = volumeLevel1;
                break;
            case "0.6":
                volumeIcon.texture = volumeLevel2;
                break;
            case "1":
                volumeIcon.texture = volumeLevel3;
                break;
            default:
                volumeIcon.texture = volumeLevel2;
                soundTrack.volume = 0.6f;
                break;
        }
	}

	public override void TouchPhaseClick()
	{
        // The cycle runs 0, 0.2, 0.6, 1, then back to 0. Going to 0 stops playback and leaving 0
        // restarts it; any unrecognised volume resets to 0.6.
        switch (soundTrack.volume.ToString(CultureInfo.InvariantCulture))
        {
            case "0":
                soundTrack.volume = 0.2f;
                soundTrack.Play();
                PlayerPrefs.SetFloat("SoundtrackVolume", soundTrack.volume);
                volumeIcon.texture = volumeLevel1;
                break;
            case "0.2":
                soundTrack.volume = 0.6f;
                PlayerPrefs.SetFloat("SoundtrackVolume", soundTrack.volume);
                volumeIcon.texture = volumeLevel2;
                break;
            case "0.6":
                soundTrack.volume = 1;
                PlayerPrefs.SetFloat("SoundtrackVolume", soundTrack.volume);
                volumeIcon.texture = volumeLevel3;
                break;
            case "1":
                soundTrack.volume = 0;
                soundTrack.Stop();
                PlayerPrefs.SetFloat("SoundtrackVolume", soundTrack.volume);
                volumeIcon.texture = volumeLevel0;
                break;
            default:
                soundTrack.volume = 0.6f;
                PlayerPrefs.SetFloat("SoundtrackVolume", soundTrack.volume);
                volumeIcon.texture = volumeLevel2;
                break;
        }		
        
        PlayerPrefs.Flush();
        // Clears the shared loading flag once the click has been handled.
        GlobalVariables.loading = false;
	}
}
