/*
 * Saves the device's current Input.acceleration.x as TiltCalibrationX, then unlocks input.
 */
using UnityEngine;
using PreviewLabs;

public class ControlsTiltCalibratingButton : ButtonClicksManager {

	public override void TouchPhaseClick(){

		PlayerPrefs.SetFloat("TiltCalibrationX", Input.acceleration.x);
		PlayerPrefs.Flush();

		GlobalVariables.loading = false;

	}

}
