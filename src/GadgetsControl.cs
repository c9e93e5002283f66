/*
 * Pickup base that GadgetsGenerator pools. SetGadget gives it a Gadget and parents a visual under
 * gadgetPoint. When the player touches it, the gadget's Collected callback runs, an effect spawns
 * and the base deactivates so the generator can reuse it.
 */
using UnityEngine;

public class GadgetsControl : MonoBehaviour
{
		public GameObject gadgetPoint;
		public GameObject gadgetEffect;
		private Gadget myGadget;
		private MyGooglePlay myGooglePlay;

		void Awake ()
		{
				// The menu keeps the sphere trigger and every other level keeps the capsule, so
				// only one collider shape stays.
				if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Menu) {
						Destroy (gameObject.GetComponent<SphereCollider> ());
				} else {
						Destroy (gameObject.GetComponent<CapsuleCollider> ());
				}
				myGooglePlay = GameObject.FindWithTag (TagNames.GooglePlay).GetComponent<MyGooglePlay> ();
		}

		void OnTriggerEnter (Collider other)
		{
				if (other.CompareTag (TagNames.Player)) {
						// Assumes SetGadget ran first and that Collected was assigned by the
						// gadget's behaviour.
						myGadget.Collected ();
						Instantiate (gadgetEffect, gadgetPoint.transform.position, gadgetPoint.transform.rotation);
						// The achievement counts only outside Menu and Multiplayer, and only while
						// signed in.
						if (GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Menu && GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Multiplayer && myGooglePlay.Authenticated) {
								myGooglePlay.IncrementAchievementGadgetsCollector ();
						}
						gameObject.SetActive (false);
				}
		}

		public void SetGadget (Gadget gadget, Transform gadgetGO)
		{
				myGadget = gadget;
				// worldPositionStays false keeps the visual's local offset, so it sits relative to
				// gadgetPoint wherever the base is placed.
				gadgetGO.SetParent (gadgetPoint.transform, false);
		}
}
