/*
 * Keeps a screen-space label over a world point for up to four seconds of unpaused time.
 * ActivateTarget supplies the point, text and upward offset and starts the marker; until then
 * gamePause is true, so Update does nothing. Each frame the point plus the offset is projected
 * through the main camera. The marker is destroyed on timeout, when the point is missing or
 * inactive, when it leaves the viewport, or on a teleport event.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetController : MonoBehaviour 
{
	public Text messageTarget;
	private Transform targetPoint;
	private float upShiftTarget;
	private bool gamePause = true;
	private float countDown = 4.0f;
	private Camera mainCamera;
	private RectTransform myPosition;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		mainCamera = GameObject.FindWithTag(TagNames.MainCamera).GetComponent<Camera>();
		// Removed again in DestroyTarget, or in OnDestroy when something else destroys the marker,
		// so no handler is left pointing at a destroyed object.
		EventManager.TeleportedEvents += DestroyTarget;
		myPosition = gameObject.GetComponent<RectTransform>();
		myPosition.localScale = myPosition.localScale * GlobalVariables.GetMinProporsion();
	}
	
	void Update()
	{
		if (!gamePause)
		{
			countDown -= Time.deltaTime;
			if (countDown < 0 || !targetPoint || !targetPoint.gameObject.activeInHierarchy)
			{
				DestroyTarget();
			}
			else
			{
				Vector3 point = mainCamera.WorldToViewportPoint(targetPoint.position + upShiftTarget * targetPoint.up);
				// Viewport coordinates run from 0 to 1 across the screen, and z is negative behind
				// the camera. For example, (0.5, 0.25) on a 1920x1080 screen places the marker at
				// (960, 270).
				if (point.z < 0 || point.x < 0 || point.x > 1 || point.y < 0 || point.y > 1)
					DestroyTarget();
				else
					myPosition.anchoredPosition3D = new Vector3(point.x * Screen.width, point.y * Screen.height, 0);
			}
		}
	}
	
	public void ActivateTarget(Transform position, string textToShow, float upShiftTargetValue)
	{
		targetPoint = position;
		messageTarget.text = textToShow;
		upShiftTarget = upShiftTargetValue;
		gamePause = false;
	}
	
	private void DestroyTarget()
	{
		EventManager.TeleportedEvents -= DestroyTarget;
		NotificationCentre.RemoveObserver(this, "GameContinue");
		NotificationCentre.RemoveObserver(this, "GamePaused");
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		EventManager.TeleportedEvents -= DestroyTarget;
	}

	public void GamePaused()
	{
		gamePause = true;
		gameObject.GetComponent<Image>().enabled = messageTarget.enabled = false;
	}
	
	public void GameContinue()
	{
		gamePause = false;
		gameObject.GetComponent<Image>().enabled = messageTarget.enabled = true;
	}
}
