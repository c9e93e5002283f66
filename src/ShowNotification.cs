/*
 * A trigger that queues a popup message, after an optional delay, when a Player-tagged collider
 * enters it. By default it then removes this component so it fires only once.
 */
using UnityEngine;

public class ShowNotification : MonoBehaviour 
{
	public string textToDisplay;
	public bool important;
	public float delay;
	public bool destroyAfter = true;
	public bool biggerPopUp;
	private NotificationsControl notifications;

	void Awake() 
	{
		notifications = GameObject.FindWithTag(TagNames.Notifications).GetComponent<NotificationsControl>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(TagNames.Player))
		{
			notifications.ShowNotification(textToDisplay, delay, biggerPopUp, important);
			if (destroyAfter)
			{
				Destroy(this);
			}
		}
	}
}
