using UnityEngine;

/// <summary>
/// Tags a pooled gadget model with its type so GadgetsGenerator can reuse it.
/// </summary>
public class GadgetGM : MonoBehaviour
{
		public Gadgets.GadgetTypes type;
		public Gadget gadget;

		// Read in Start, since Gadgets builds its gadgets in its own Awake.
		void Start ()
		{
				Gadgets gadgets = GameObject.FindWithTag (TagNames.Gadgets).GetComponent<Gadgets> ();
				gadget = gadgets.GetGadget (type);
		}

		void OnDisable ()
		{
				// Deactivates itself when disabled, so a parent turning off leaves it marked free
				// in the pool.
				gameObject.SetActive (false);
		}
}
