/*
 * Shows timed pop-up messages one at a time from a queue, and spawns on-screen target markers.
 * alertsList and bigPopUp are parallel lists whose index 0 is the message on screen. Update counts
 * the four-second timer down while the game is not paused, and reveals and sizes the frame
 * whenever it is hidden. CloseAlert then drops the head and either shows the next message or hides
 * the frame. GamePaused and GameContinue arrive through NotificationCentre: pausing hides the
 * frame and freezes the timer, and the next unpaused Update shows the frame again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class NotificationsControl : MonoBehaviour 
{
	public Text notificText;
	public GameObject targetPrefab;
	public GameObject laserTargetPrefab;
	public Transform targetsLocation;
	
	private List<string> alertsList = new List<string>();
	private List<bool> bigPopUp = new List<bool>();
	private bool showAlert;
	private float timerAlert;
	private bool gamePause;
	private RectTransform myTransform;
	private Image notificFrameBg;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		notificText.text = string.Empty;
		notificFrameBg = gameObject.GetComponent<Image>();
		notificText.enabled = notificFrameBg.enabled = false;
		myTransform = gameObject.GetComponent<RectTransform>();
	}
	
	void Update()
	{
		if (!gamePause)
		{
			if (showAlert)
			{
				timerAlert -= Time.deltaTime;
				if (!notificText.enabled)
				{
					ResizePopup();
					notificFrameBg.enabled = notificText.enabled = true;
				}
				if (timerAlert < 0)
				{
					CloseAlert();
				}
			}
		}
	}
	
	void ResizePopup()
	{
		// Index 0 is the message on screen. The taller 182-unit frame is used only when that
		// message asked for it and the screen is portrait; otherwise the frame is 91 units.
		if (bigPopUp[0] && Screen.height > Screen.width)
		{
			myTransform.sizeDelta = new Vector2(myTransform.sizeDelta.x, 182);
			myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, -110);
		}
		else
		{
			myTransform.sizeDelta = new Vector2(myTransform.sizeDelta.x, 91);
			myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, -55);
		}
	}
	
	public void ShowTarget(Transform position, string textToShow, float upShiftTargetValue)
	{
		GameObject target = Instantiate(targetPrefab) as GameObject;
		target.transform.SetParent(targetsLocation, false); 
		target.GetComponent<TargetController>().ActivateTarget(position, textToShow.ToUpper(), upShiftTargetValue);
		if (audio)audio.Play();
	}
	
	public RectTransform ShowLaserTarget()
	{
		GameObject target = Instantiate(laserTargetPrefab) as GameObject;
		target.transform.SetParent(targetsLocation, false); 
		// Scales the prefab's size by the GlobalVariables.GetMinProporsion factor before handing
		// the marker's RectTransform back to the caller.
		target.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta * GlobalVariables.GetMinProporsion();
		if (audio)audio.Play();
		return target.GetComponent<RectTransform>();
	}
	
	void CloseAlert()
	{
		// Reached only while showAlert is set, so both lists hold at least the current entry.
		alertsList.RemoveAt(0);
		bigPopUp.RemoveAt(0);
		if (alertsList.Count > 0)
		{
			ResizePopup();
			notificText.text = alertsList[0].ToString();
			timerAlert = 4;
			if (audio)audio.Play();
		}
		else
		{
			notificText.text = string.Empty;
			showAlert = false;
			notificText.enabled = notificFrameBg.enabled = false;
		}
	}

	public void ShowNotification(string message, bool _bigPopUp, bool important)
	{
		if (showAlert)
		{
			// An important message replaces the one on screen in place and restarts its four
			// seconds; the rest of the queue is kept.
			if (important)
			{	
				notificText.text = alertsList[0] = message;
				bigPopUp[0] = _bigPopUp;
				ResizePopup();
				timerAlert = 4;
				if (audio)audio.Play();
			}
			else
			{
				alertsList.Add(message);
				bigPopUp.Add(_bigPopUp);
			}
		}
		else
		{
			// Nothing is showing, so the message becomes the queue head and Update reveals it on
			// the next unpaused frame.
			if (audio)audio.Play();
			notificText.text = message;
			showAlert = true;
			timerAlert = 4;
			alertsList.Add(message);
			bigPopUp.Add(_bigPopUp);
		}
	}
	
	public void ShowNotification(string message, float delay, bool _bigPopUp, bool important)
	{
		StartCoroutine(ShowNotificationDelay(message, delay, _bigPopUp, important));
	}
		
	/// <summary>
	/// The wait does not check the gamePause flag, so a pending message is still queued if the game
	/// pauses in the meantime.
	/// </summary>
	private IEnumerator ShowNotificationDelay(string message, float delay, bool _bigPopUp, bool important) 
	{
		yield return new WaitForSeconds(delay);
		ShowNotification(message, _bigPopUp, important);
	}
	
	private bool ScreenIsVertical() 
	{
		if (Screen.width > Screen.height)
		{
			return false;
		}
		return true;
	}
	
	public void GamePaused()
	{
		gamePause = true;
		notificFrameBg.enabled = notificText.enabled = false;
	}
	
	public void GameContinue()
	{
		gamePause = false;
	}
}
