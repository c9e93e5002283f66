using UnityEngine;

public class MultiplayerGadgets : MonoBehaviour {
	public delegate void DelegateEvent();
	public event DelegateEvent GameEndEvents;
	
	public NetworkManager networkManager;
	public GadgetsGenerator gadgetsGenerator;
	public MultiplayerGadgetsControl[] gadgetControls;
	
	public System.Collections.Generic.List<GadgetPointTrigger> gadgetPoints = new System.Collections.Generic.List<GadgetPointTrigger>();
	
	private bool genetateEnabled, firstClientGadgetGenerated;
	private int counterGadget;
	
	/// <summary>
	/// Server only: collects spawn points from the scene and places two gadgets at once.
	/// </summary>
	public void ServerLoadGadgetPoints () {
		GameObject gadgetPointsGM = GameObject.Find("Multiplayer Gadget Points");
		
		gadgetPoints = new System.Collections.Generic.List<GadgetPointTrigger>();
		//Loop to store the gadget points in the scene
		foreach (Transform myGadget in gadgetPointsGM.transform) {
			gadgetPoints.Add(myGadget.GetComponent<GadgetPointTrigger>());
		}
		
		GenerateGadget();
		GenerateGadget();
	}
	
	//In option of multiplayer, the server instantiate gadgets for the clients
	private void GenerateGadget () {
		// Stops when all points are used, since each point is consumed once.
		if (gadgetPoints.Count == 0) {
			return;
		}
		
		//Choose a random gadget point
		int randomGadgetPoint = Random.Range(0, gadgetPoints.Count);
		
		Vector3 position = Vector3.zero;
		Quaternion rot = Quaternion.identity;
						
		//Call the gadget point to generate the new gadget
		gadgetPoints[randomGadgetPoint].MultiplayerServerGenerateGadget(out position, out rot);
		
		//Destroy the point
		Destroy(gadgetPoints[randomGadgetPoint].gameObject);
		
		//Delete the point destroyed of the list
		gadgetPoints.RemoveAt(randomGadgetPoint);
		
		//Networ instantiate the type of gadget
		Network.Instantiate(gadgetControls[counterGadget].gameObject, position, rot, 0);
		
		//Count to repeat from zero
		counterGadget++;
		if (counterGadget >= gadgetControls.Length) {
			counterGadget = 0;
		}
		
		//Invoke to generate a new gadget
		if (genetateEnabled && gadgetPoints.Count > 0) {
			// Repeats every five seconds only while the game runs and points remain.
			Invoke("GenerateGadget", 5);
		}
	}
	
	public void ServerGameStarted () {
		genetateEnabled = true;
		// First timed gadget comes ten seconds after the start.
		Invoke("GenerateGadget", 10);
	}
	
	//RPC function for client
	[RPC]
	private void FirstGadgetGenerated () {
		firstClientGadgetGenerated = true;
	}
	
	public bool GadgetsLoaded () {
		return firstClientGadgetGenerated;
	}
	
	/// <summary>
	/// Clients reset their loaded flag; the server stops spawning further gadgets.
	/// </summary>
	public void GameEnded () {
		if (GameEndEvents != null) {
			GameEndEvents();
		}
		
		//Set the client gadgets
		if (Network.isClient) {
			firstClientGadgetGenerated = false;
		} else {
			genetateEnabled = false;
			CancelInvoke("GenerateGadget");
		}
	}
}
