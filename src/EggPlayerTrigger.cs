/*
 * Child trigger that tells the parent EggMotion when the player's wheel enters or leaves. It
 * writes PlayerInRange only when the value changes, so the setter does not restart the turn timer
 * every frame.
 */
using UnityEngine;

public class EggPlayerTrigger : MonoBehaviour {

	private EggMotion eggMotion;
	
	private void Awake ()  {
		eggMotion=transform.parent.GetComponent<EggMotion>();
	}
	
	private void OnTriggerEnter(Collider other){
		OnTriggerStay(other);
	}
	
	private void OnTriggerStay(Collider other){
		if (!eggMotion.PlayerInRange && other.CompareTag(TagNames.Player)){
			eggMotion.PlayerInRange=true;
			return;
		}
	}
	
	private void OnTriggerExit(Collider other){
		if (eggMotion.PlayerInRange && other.CompareTag(TagNames.Player)){
			eggMotion.PlayerInRange=false;
			return;
		}
	}
	
}
