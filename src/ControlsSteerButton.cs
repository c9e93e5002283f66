/*
 * Toggles steering between touch and tilt, stored as the SteerTilt flag; the tilt calibration
 * control is visible only in tilt mode.
 */
using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;

public class ControlsSteerButton : ButtonClicksManager {

	public Text labelSteer;
	public GameObject tiltCalibrating;

	/// <summary>
	/// Start only matches the label and calibration control to the saved flag.
	/// </summary>
	void Start () {

		if(PlayerPrefs.GetBool("SteerTilt", false)){
			labelSteer.text = "Tilt";
			tiltCalibrating.SetActive(true);
		}else{
			labelSteer.text = "Touch";
			tiltCalibrating.SetActive(false);
		}

	}

	public override void TouchPhaseClick(){

		if(PlayerPrefs.GetBool("SteerTilt", false)){
			PlayerPrefs.SetBool("SteerTilt", false);
			labelSteer.text = "Touch";
			tiltCalibrating.SetActive(false);
		}else{
			PlayerPrefs.SetBool("SteerTilt", true);
			labelSteer.text = "Tilt";
			tiltCalibrating.SetActive(true);
		}

		PlayerPrefs.Flush();

		GlobalVariables.loading = false;
		
	}
	
}
