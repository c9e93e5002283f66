/*
 * Pools gadget pickups. ShowGadget jitters a position and reuses the first inactive GadgetsControl
 * base, or instantiates a new one under this object. It then reuses an inactive GadgetGM visual of
 * the requested type, or instantiates the matching prefab, and hands both gadget and visual to the
 * base. The teleport event deactivates everything pooled, which frees all of it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class GadgetsGenerator : MonoBehaviour
{
		public GameObject gadgetBasePrefab;
		public GameObject[] gadgetsPrefab; //Should contain all gadgets
		private List<GadgetsControl> myGadgetsControl = new List<GadgetsControl> ();
		private List<GadgetGM> myGadgets = new List<GadgetGM> ();
		private Gadgets gadgets;

		void Awake ()
		{
				// Subscribing to the static event is paired with unsubscribing in OnDestroy so a
				// destroyed generator is not called.
				EventManager.TeleportedEvents += Teleporting;
				gadgets = GameObject.FindWithTag (TagNames.Gadgets).GetComponent<Gadgets> ();
		}

		void OnDestroy ()
		{
				EventManager.TeleportedEvents -= Teleporting;
		}

		public Vector3 ShowGadget (Gadgets.GadgetTypes gadgetType, Transform position, Vector3 randomRangeValue)
		{
				GadgetsControl gadgetsControl = null;
				GameObject gadgetGO = null;
				Vector3 myPosition = position.position;
				myPosition += position.right * Random.Range (-randomRangeValue.x, randomRangeValue.x);
				myPosition += position.up * Random.Range (-randomRangeValue.y, randomRangeValue.y);
				myPosition += position.forward * Random.Range (-randomRangeValue.z, randomRangeValue.z);
				// Active bases are on display, so only inactive ones are reused.
				foreach (GadgetsControl gadgetC in myGadgetsControl) {
						if (gadgetC.gameObject.activeSelf == false) {
								gadgetsControl = gadgetC;
								gadgetsControl.gameObject.SetActive (true);
								gadgetsControl.gameObject.transform.position = myPosition;
								gadgetsControl.gameObject.transform.rotation = position.rotation;
								break;
						}
				}
				// The pool grows by one base only when every existing base is active.
				if (gadgetsControl == null) {
						GameObject gadgetBaseGO = Instantiate (gadgetBasePrefab, myPosition, position.rotation) as GameObject;
						gadgetBaseGO.transform.parent = transform;
						gadgetsControl = gadgetBaseGO.GetComponent<GadgetsControl> ();
						myGadgetsControl.Add (gadgetsControl);
				}
				foreach (GadgetGM gadget in myGadgets) {
						// Visuals are tied to one type, so a reused one must be inactive and of
						// the same type.
						if (gadget.gameObject.activeSelf == false && gadget.type == gadgetType) {
								gadgetGO = gadget.gameObject;
								gadgetGO.SetActive (true);
								gadgetsControl.SetGadget (gadgets.GetGadget (gadgetType), gadget.transform);
								break;
						}
				}
				// When no prefab's GadgetGM has the requested type, no visual is attached and
				// SetGadget is not called for this base.
				if (gadgetGO == null) {
						foreach (GameObject gadget in gadgetsPrefab) {
								if (gadget.GetComponent<GadgetGM> ().type == gadgetType) {
										gadgetGO = Instantiate (gadget) as GameObject;
										myGadgets.Add (gadgetGO.GetComponent<GadgetGM> ());
										// The new GadgetGM was just appended, so Count - 1 indexes
										// it.
										gadgetsControl.SetGadget (gadgets.GetGadget (gadgetType), myGadgets [myGadgets.Count - 1].transform);
										break;
								}
						}
				}
				// Returns the jittered position actually used, not the point's own position.
				return myPosition;
		}

		private void Teleporting ()
		{
				foreach (GadgetGM gadget in myGadgets) {
						gadget.gameObject.SetActive (false);
				}
				foreach (GadgetsControl gadgetC in myGadgetsControl) {
						gadgetC.gameObject.SetActive (false);
				}
		}
}
