/*
 * Spawns one on-screen marker once this object is within distance of the main camera and, if it
 * has a renderer, visible. notificationDone limits it to one marker per enable. With destroyAfter,
 * the component removes itself on disable or on becoming invisible, once the marker has been
 * shown.
 */
using UnityEngine;

public class ShowTarget : MonoBehaviour 
{
	public string textToDisplay;
	public float upShiftTarget;
	public float distance = 200;
	public bool destroyAfter;
	private NotificationsControl notifications;
	private bool notificationDone;
	private Transform cameraTrans;
	
	void Awake() 
	{
		notifications = GameObject.FindWithTag(TagNames.Notifications).GetComponent<NotificationsControl>();
		cameraTrans = GameObject.FindWithTag(TagNames.MainCamera).transform;
	}
	
	void Update()
	{
		if ((renderer ? renderer.isVisible : true) && !notificationDone && Vector3.Distance(cameraTrans.position, transform.position) < distance)
		{
			notifications.ShowTarget(transform, textToDisplay, upShiftTarget);
			notificationDone = true;
		}
	}

	void OnDisable()
	{
		if (notificationDone && destroyAfter)
		{
			Destroy(this);
		}
	}
	
	void OnEnable()
	{
		notificationDone = false;
	}
	
	void OnBecameInvisible()
	{
		if (notificationDone && destroyAfter)
		{
			Destroy(this);
		}
	}
}
