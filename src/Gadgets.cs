/*
 * Builds one shared Gadget per GadgetTypes value and holds them for lookup. Other scripts fetch
 * these instances through GetGadget and change their stored flags. The query methods read those
 * flags to report which stored gadget counts as the manual or fire gadget, and how many slots it
 * uses. Because the gadgets are built in Awake, readers such as GadgetGM and BatteryGadget fetch
 * them in Start.
 */
using UnityEngine;

public class Gadgets : MonoBehaviour
{
		public WheelDoorsControl doorsControl;
		public Gadget battery, portalA, portalM, shield, invisibility, health, lasers, jetpack;
		public Sprite batteryIcon, portalAIcon, portalMIcon, shieldIcon, invisibilityIcon, lasersIcon, jetpackIcon;

		/// <summary>
		/// GadgetPointTrigger lists every value here when inverting its list, and GadgetsGenerator
		/// matches prefabs to a value through GadgetGM.type.
		/// </summary>
		public enum GadgetTypes
		{
				Battery,
				PortalA,
				Shield,
				Invisibility,
				PortalM,
				Health,
				Lasers,
				Jetpack
		}

		/// <summary>
		/// Every gadget is built from the same local variables, reassigned before each constructor
		/// call; a value left unchanged carries over into the next gadget.
		/// </summary>
		void Awake ()
		{
				string name = "Portal";
				string description = "It telerports you when you need it.";
				int slots = 1;
				GadgetTypes typeG = GadgetTypes.PortalA;
				// PortalA and PortalM share name and description; they differ only in type, slots
				// (1 vs 2) and activation (Automatic vs Manual).
				portalA = new Gadget (name, description, slots, typeG, portalAIcon, Gadget.ActivationTypes.Automatic);
				name = "Portal";
				description = "It telerports you when you need it.";
				slots = 2;
				typeG = GadgetTypes.PortalM;
				portalM = new Gadget (name, description, slots, typeG, portalMIcon, Gadget.ActivationTypes.Manual);
				name = "Battery";
				description = "It recharges the battery when you need it. If you don't have any Slot available, the battery will be recharged immediately.";
				slots = 1;
				typeG = GadgetTypes.Battery;
				battery = new Gadget (name, description, slots, typeG, batteryIcon, Gadget.ActivationTypes.Automatic);
				name = "Shield";
				description = "It protects you from getting hit by the enemies.";
				slots = 1;
				typeG = GadgetTypes.Shield;
				shield = new Gadget (name, description, slots, typeG, shieldIcon, Gadget.ActivationTypes.Automatic);
				name = "Invisibility";
				description = "It makes you invisible to the enemies.";
				slots = 2;
				typeG = GadgetTypes.Invisibility;
				invisibility = new Gadget (name, description, slots, typeG, invisibilityIcon, Gadget.ActivationTypes.Manual);
				name = "Health";
				description = "It fixes the Wheel's damages. This gadget can't be stored.";
				slots = 0;
				typeG = GadgetTypes.Health;
				// Health has no icon and zero slots.
				health = new Gadget (name, description, slots, typeG, null, Gadget.ActivationTypes.Automatic);
				name = "Lasers";
				description = "Shoot at the enemies and disable them.";
				slots = 3;
				typeG = GadgetTypes.Lasers;
				lasers = new Gadget (name, description, slots, typeG, lasersIcon, Gadget.ActivationTypes.Fire);
				name = "Jetpack";
				description = "Lift yourself up to avoid enemies! Mind you, your max speed in the air will be limited.";
				slots = 3;
				typeG = GadgetTypes.Jetpack;
				jetpack = new Gadget (name, description, slots, typeG, jetpackIcon, Gadget.ActivationTypes.Manual);
		}

		/// <summary>
		/// Every defined type has a case; null comes back only for a value outside the enum.
		/// </summary>
		public Gadget GetGadget (GadgetTypes type)
		{
				switch (type) {
				case GadgetTypes.Battery:
						return battery;
				case GadgetTypes.PortalA:
						return portalA;
				case GadgetTypes.PortalM:
						return portalM;
				case GadgetTypes.Shield:
						return shield;
				case GadgetTypes.Invisibility:
						return invisibility;
				case GadgetTypes.Health:
						return health;
				case GadgetTypes.Lasers:
						return lasers;
				case GadgetTypes.Jetpack:
						return jetpack;
				default:
						return null;
				}
		}

		/// <summary>
		/// Only a stored jetpack or lasers counts here; other stored gadgets return false.
		/// </summary>
		public bool IsGadgetVisible ()
		{
				return jetpack.stored || lasers.stored;
		}

		/// <summary>
		/// Fixed priority jetpack, then invisibility, then portalM; if jetpack and portalM are both
		/// stored, jetpack is returned.
		/// </summary>
		public Gadget GetManualGadget ()
		{
				if (jetpack.stored) {
						return jetpack;
				}
				if (invisibility.stored) {
						return invisibility;
				}
				if (portalM.stored) {
						return portalM;
				}
				return null;
		}

		/// <summary>
		/// Follows GetManualGadget's order so the count matches the gadget it returns; for example
		/// a stored invisibility gives 2, and none gives 0.
		/// </summary>
		public int GetManualGadgetSlots ()
		{
				if (jetpack.stored) {
						return jetpack.Slots;
				}
				if (invisibility.stored) {
						return invisibility.Slots;
				}
				if (portalM.stored) {
						return portalM.Slots;
				}
				return 0;
		}

		public Gadget GetFireGadget ()
		{
				if (lasers.stored) {
						return lasers;
				}
				return null;
		}

		/// <summary>
		/// Returns lasers' 3 slots when stored, otherwise 0.
		/// </summary>
		public int GetFireGadgetSlots ()
		{
				if (lasers.stored) {
						return lasers.Slots;
				}
				return 0;
		}

		/// <summary>
		/// Skips playback when the AudioSource volume is zero.
		/// </summary>
		public void PlayAudio ()
		{
				if (audio.volume > 0) {
						audio.Play ();
				}
		}
}
