using UnityEngine;

public class MultiplayerGadgetsControl : MonoBehaviour {
	public GameObject gadgetPoint;
	public GameObject gadgetEffect;
	public AudioSource audioEffect3D;
	
	public Gadgets.GadgetTypes type;
	
	private Gadget gadget;
	
	private bool gadgetGot;
	
	private MultiPlayerController multiPlayerController;
	
	void Awake () {
		//Get the gadgets script to call the function for obtain the gadget
		gadget = GameObject.FindWithTag(TagNames.Gadgets).GetComponent<Gadgets>().GetGadget(type);
		
		multiPlayerController = GameObject.FindWithTag(TagNames.GameController).GetComponent<MultiPlayerController>();
		
		// Paired with the unsubscribe in OnDestroy, so ending the game hides gadgets still
		// standing.
		GlobalVariables.NetworkManager.multiplayerGadgets.GameEndEvents += DisactiveGadget;
	}
	
	void OnTriggerEnter (Collider other) {
		// Each gadget can be taken only once, locally or by the opponent.
		if (gadgetGot) return;
		//For the player
		if (other.CompareTag(TagNames.Player)) {
			//Call the gadget effect
			gadget.Collected();
			
			//Send a rpc to this gadget to give the other player the points too
			networkView.RPC("GadgetGot", RPCMode.Others);
			
			//Give the image of bubble gum
			Instantiate(gadgetEffect, gadgetPoint.transform.position, gadgetPoint.transform.rotation);
			
			//Disactive the gadget point render
			DisactiveGadget();
		} else if (other.CompareTag(TagNames.OtherPlayer)) {
			// The opponent's wheel touching it locally hides it at once without waiting for the
			// RPC.
			GadgetGot();
		}
	}
	
	[RPC]
	private void GadgetGot () {
		if (!gadgetGot) {
			//If the other player is looking, active the effect
			if (multiPlayerController.followingOtherPlayer) {
				// The 2D audio plays when watching the opponent, otherwise the positional source.
				if (audio) {
					audio.Play();
				}
			} else if (audioEffect3D) {
				audioEffect3D.Play();
			}
			
			//Give the image of bubble gum
			Instantiate(gadgetEffect, gadgetPoint.transform.position, gadgetPoint.transform.rotation);
			
			//Disactive the gadget point render
			DisactiveGadget();
		}
	}
	
	private void DisactiveGadget () {
		// Guard makes repeated calls from trigger, RPC and game end harmless.
		if (gadgetGot) {
			return;
		}
		
		//Disactive the mesh
		gadgetPoint.SetActive(false);
		//Destroy the object
		Invoke("DestroyGadget", 1.5f);
		gadgetGot = true;
		collider.enabled = false;
	}
	
	private void DestroyGadget () {
		Destroy(this.gameObject);
	}
	
	void OnDestroy () {
		GlobalVariables.NetworkManager.multiplayerGadgets.GameEndEvents -= DisactiveGadget;
	}
}
