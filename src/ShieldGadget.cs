/*
 * Attaches its collect and activate handlers to the shield gadget in Start, so they only work
 * after that. Collecting stores the shield with strength 5 if enough slots are free, or just shows
 * it if it is already stored; each activation spends one strength and removes the icon at zero.
 */
using UnityEngine;

public class ShieldGadget : MonoBehaviour
{

		public GameObject shieldGM;
		private GadgetsList gadgetsInventory;
		private Gadget shield;
		private int strength;
		private NotificationsControl notificationsControl;
	  #region MonoBehaviour

		void Awake ()
		{
				gadgetsInventory = GameObject.FindWithTag (TagNames.GadgetsInventory).GetComponent<GadgetsList> ();
				notificationsControl = GameObject.FindWithTag (TagNames.Notifications).GetComponent<NotificationsControl> ();
		}

		void Start ()
		{
				shield = gameObject.GetComponent<Gadgets> ().shield;
				shield.Collected = CollectedShield;
				shield.Activate = ActivateShield;
		}

		#endregion

		public void ActivateShield ()
		{
				// Strength 5 allows five activations; the fifth brings it to 0, unstores the
				// shield and hides its icon, though the shield object is still shown.
				strength--;
				if (strength <= 0) {
						gadgetsInventory.HideGadgetIcon (shield);
						shield.stored = false;
				}
				shieldGM.SetActive (true);
				if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled) {
						GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("ShowShield", RPCMode.Others);
				}
		}

		public void CollectedShield ()
		{
				if (audio.volume > 0f) {
						audio.Play ();
				}
				if (shield.stored) {
						shieldGM.SetActive (true);
				} else {
						if (gadgetsInventory.SlotsAvailable >= shield.Slots) {
								gadgetsInventory.ShowGadgetIcon (shield);
								shield.stored = true;
								strength = 5;
								shieldGM.SetActive (true);
						} else {
								notificationsControl.ShowNotification ("No Slots available for the gadget!", false, false);
						}
				}
		}
}
