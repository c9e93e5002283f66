/*
 * Shows a "battery" target marker on this object once, when it is visible, the player's battery is
 * under 50 and the camera is within 340 units. notificationDone stops repeats until OnEnable
 * clears it on the object's next activation.
 */
using UnityEngine;

public class BatteryGadgetTargetNotification : MonoBehaviour
{
		private NotificationsControl notifications;
		private bool notificationDone;
		private Transform cameraTrans;
		private BatteryControl batteryControl;
	
		void Awake ()
		{
				notifications = GameObject.FindWithTag (TagNames.Notifications).GetComponent<NotificationsControl> ();
				cameraTrans = GameObject.FindWithTag (TagNames.MainCamera).transform;
				batteryControl = GameObject.FindWithTag (TagNames.Player).GetComponent<BatteryControl> ();
		}

		void LateUpdate ()
		{
				if (renderer.isVisible && batteryControl.Level < 50 && !notificationDone && Vector3.Distance (cameraTrans.position, transform.position) < 340) {
						notifications.ShowTarget (transform, "battery", 0);
						notificationDone = true;
				}
		}

		void OnEnable ()
		{
				notificationDone = false;
		}
}
