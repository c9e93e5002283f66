/*
 * Places a gadget pickup each time this point is enabled outside Multiplayer, by asking
 * GadgetsGenerator for a random type from listGadget. The spot is this transform or one of its
 * direct children, jittered by randomRange. With avoidList, Awake turns listGadget into every
 * GadgetTypes value except the listed ones. MultiplayerServerGenerateGadget picks a point the same
 * way but returns position and rotation instead of spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class GadgetPointTrigger : MonoBehaviour
{
		public bool avoidList; // avoid the list behaviour
		public List<Gadgets.GadgetTypes> listGadget = new List<Gadgets.GadgetTypes> ();
		public Vector3 randomRange = Vector3.zero;
		private GadgetsGenerator gadgetsGenerator;
		private List<Transform> multiPositions = new List<Transform> ();

		void Awake ()
		{
				gadgetsGenerator = GameObject.FindWithTag (TagNames.PrefabsGenerators).GetComponent<GadgetsGenerator> ();
				// Example: avoidList with listGadget {Lasers, Jetpack} leaves the other six types.
				if (avoidList) {
						Gadgets.GadgetTypes[] list = (Gadgets.GadgetTypes[])System.Enum.GetValues (typeof(Gadgets.GadgetTypes));
						List<Gadgets.GadgetTypes> myList = new List<Gadgets.GadgetTypes> ();
						myList.AddRange (list);
						// Remove disabled gadgets:
						for (int i = 0; i < listGadget.Count; i++) {
								myList.Remove (listGadget [i]);
						}
						listGadget = myList;
				}
				foreach (Transform item in transform) {
						multiPositions.Add (item);
				}
				// The point itself is added after its children, so with N children there are N+1
				// equally likely spots.
				multiPositions.Add (transform);
		}

		void OnEnable ()
		{
				if (GlobalVariables.levelLoaded != GlobalVariables.LevelsList.Multiplayer) {
						// Needs at least one type in listGadget, since the integer Random.Range
						// picks an index from 0 to Count-1.
						gadgetsGenerator.ShowGadget (listGadget [Random.Range (0, listGadget.Count)], multiPositions [Random.Range (0, multiPositions.Count)], randomRange);
				}
		}

		public void MultiplayerServerGenerateGadget (out Vector3 myPosition, out Quaternion myRotation)
		{
				int value = Random.Range (0, multiPositions.Count);
				myRotation = multiPositions [value].rotation;
				myPosition = multiPositions [value].position;
				// Each offset runs along the chosen point's own axes, up to plus or minus the
				// matching randomRange component; a zero range keeps the exact point.
				myPosition += multiPositions [value].right * Random.Range (-randomRange.x, randomRange.x);
				myPosition += multiPositions [value].up * Random.Range (-randomRange.y, randomRange.y);
				myPosition += multiPositions [value].forward * Random.Range (-randomRange.z, randomRange.z);
		}
}
