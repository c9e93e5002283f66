/*
 * Turns the shared battery Gadget's pickup and use callbacks into charges of the player's
 * BatteryControl to 100. Awake finds the inventory, notifications and player battery by tag. Start
 * then takes the battery Gadget from a Gadgets component on this same object and hooks
 * CollectedBattery and ActivateBattery into its delegates. A pickup either stores the battery for
 * later or charges at once.
 */
using UnityEngine;

public class BatteryGadget : MonoBehaviour
{
		private GadgetsList gadgetsInventory;
		private Gadget battery;
		private BatteryControl batteryControl;
		private NotificationsControl notificationsControl;
	
		void Awake ()
		{
				gadgetsInventory = GameObject.FindWithTag (TagNames.GadgetsInventory).GetComponent<GadgetsList> ();
				notificationsControl = GameObject.FindWithTag (TagNames.Notifications).GetComponent <NotificationsControl> ();
				batteryControl = GameObject.FindWithTag (TagNames.Player).GetComponent<BatteryControl> ();
		}

		void Start ()
		{
				battery = gameObject.GetComponent<Gadgets> ().battery;
				battery.Collected = CollectedBattery;
				battery.Activate = ActivateBattery;
		}

		public void ActivateBattery ()
		{
				batteryControl.Charge (100, false);
				gadgetsInventory.HideGadgetIcon (battery);
				battery.stored = false;
		}

		public void CollectedBattery ()
		{
				// The pickup sound is skipped when the AudioSource is muted to zero volume.
				if (audio.volume > 0) {
						audio.Play ();
				}
				// Only one battery can be held: a second pickup, or one with too few free slots,
				// is spent at once as a full charge.
				if (battery.stored) {
						batteryControl.Charge (100, false);
						notificationsControl.ShowNotification ("Battery fully recharged", false, false);
				} else {
						if (gadgetsInventory.SlotsAvailable >= battery.Slots) {
								gadgetsInventory.ShowGadgetIcon (battery);
								battery.stored = true;
						} else {
								batteryControl.Charge (100, false);
								notificationsControl.ShowNotification ("Battery fully recharged", false, false);
						}
				}
		}
}
