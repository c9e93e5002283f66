/*
 * Holds one gadget's fixed data, set once in the constructor, plus the stored and active flags and
 * the callback delegates that other components change. Gadgets makes one shared instance per type,
 * so a flag set through one reference is seen by every holder.
 */
using UnityEngine;

public class Gadget
{
		/// <summary>
		/// Empty until a gadget behaviour assigns them; BatteryGadget sets Collected and Activate,
		/// and GadgetsControl calls Collected on pickup.
		/// </summary>
		public DelegateGadget Collected, Remove, Activate, Deactivate;
		public bool stored;
		public bool active;
		private string name;
		private string description;
		private int slots;
		private Gadgets.GadgetTypes type;
		private Sprite icon; // icons can be sprites/guitextures, but sprites are better
		private ActivationTypes activationType;
	
		public Gadget (string nameG, string descriptionG, int slotsG, Gadgets.GadgetTypes typeG, Sprite IconG, ActivationTypes activationTypeG)
		{
				name = nameG;
				description = descriptionG;
				slots = slotsG;
				type = typeG;
				icon = IconG;
				activationType = activationTypeG;
		}

		public string Name {
				get { 
						return name;
				}
		}

		public string Description {
				get { 
						return description;
				}
		}

		public int Slots {
				get { 
						return slots;
				}
		}

		public Gadgets.GadgetTypes TypeOfGadget {
				get { 
						return type;
				}
		}

		public Sprite Icon {
				get { 
						return icon;
				}
		}

		public ActivationTypes ActivationType {
				get { 
						return activationType;
				}
		}

		/// <summary>
		/// Gadgets uses Manual and Fire to decide which stored gadget GetManualGadget and
		/// GetFireGadget report.
		/// </summary>
		public enum ActivationTypes
		{
				Automatic,
				Manual,
				Fire
		}

		public delegate void DelegateGadget ();
}
