/*
 * Once in Awake, sets the NotificationZone on this object to the tilt or touch text and popup
 * size, by the saved SteerTilt flag (touch when unset), then removes this component.
 */
using UnityEngine;

public class TutorialSteerNotification : MonoBehaviour
{
		public string tiltText;
		public bool tiltBigPopup;
		public string touchText;
		public bool touchBigPopup;

		void Awake ()
		{
				if (PreviewLabs.PlayerPrefs.GetBool ("SteerTilt", false)) {
						gameObject.GetComponent<NotificationZone> ().textToDisplay = tiltText;
						gameObject.GetComponent<NotificationZone> ().biggerPopUp = tiltBigPopup;
				} else {
						gameObject.GetComponent<NotificationZone> ().textToDisplay = touchText;
						gameObject.GetComponent<NotificationZone> ().biggerPopUp = touchBigPopup;
				}
				Destroy (this);
		}
}
