/*
 * Steers the wheel from the device tilt. The object is kept only when the SteerTilt preference is
 * on and destroys itself otherwise. Each unpaused frame it smooths the accelerometer reading
 * relative to the calibrated x offset, turns its x into a steering direction, and rolls the camera
 * by the raw reading.
 */
using UnityEngine;

public class TiltControl : MonoBehaviour
{
    [System.NonSerialized]
    public bool tiltEnabled;
    public Transform cameraRotation;
    private Wheel wheelScript;
    private bool gamePause = false;
    private Vector3 zeroAc = Vector3.zero, curAc = Vector3.zero;

    //******************************************

    // Инициализация необходимого
    private void Awake()
    {
        if (PreviewLabs.PlayerPrefs.GetBool("SteerTilt", false)) // включен режим управления наклоном?
        {
            NotificationCentre.AddObserver(this, "GameContinue");
            NotificationCentre.AddObserver(this, "GamePaused");
            wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
            zeroAc.x = PreviewLabs.PlayerPrefs.GetFloat("TiltCalibrationX", 0f);
            curAc = Vector3.zero;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //******************************************

    // Обновление управления
    private void Update()
    {
        if (!gamePause)
        {
            // Each frame moves deltaTime × 10 of the way toward the new reading, about 17% at 60
            // fps.
            curAc = Vector3.Lerp(curAc, Input.acceleration - zeroAc, Time.deltaTime * 10f);
            // The squared response keeps small tilts gentle: x of 0.14 gives about 0.25, and |x|
            // from about 0.28 up gives full steering.
            wheelScript.direction = Mathf.Sign(curAc.x) * Mathf.Clamp01(Mathf.Pow(curAc.x, 2f) * 12.8f);
            // The roll is -60 degrees per unit of unsmoothed x, and the camera's other two angles
            // are kept.
            cameraRotation.localRotation = Quaternion.Euler(cameraRotation.localRotation.eulerAngles.x, cameraRotation.localRotation.eulerAngles.y, -60f * (Input.acceleration - zeroAc).x);
        }
    }

    //******************************************

    // - Калибровка
    public void Calibrate(float valueX) { zeroAc.x = valueX; curAc = Vector3.zero; }

    // Когда игра паузится
    public void GamePaused() { gamePause = true; }

    // Когда игра продолжается
    public void GameContinue() { gamePause = false; }
}
