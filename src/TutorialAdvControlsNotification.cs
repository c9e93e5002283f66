/*
 * Once in Awake, sets the NotificationZone on this object to the advanced or standard text and
 * popup size, by the saved AdvancedControls flag (false when unset), then removes this component.
 */
using UnityEngine;

public class TutorialAdvControlsNotification : MonoBehaviour
{
		public string advancedText;
		public bool advancedBigPopup;
		public string standartText;
		public bool standardBigPopup;

		void Awake ()
		{
				if (PreviewLabs.PlayerPrefs.GetBool ("AdvancedControls", false)) {
						gameObject.GetComponent<NotificationZone> ().textToDisplay = advancedText;
						gameObject.GetComponent<NotificationZone> ().biggerPopUp = advancedBigPopup;
				} else {
						gameObject.GetComponent<NotificationZone> ().textToDisplay = standartText;
						gameObject.GetComponent<NotificationZone> ().biggerPopUp = standardBigPopup;
				}
				Destroy (this);
		}
}
