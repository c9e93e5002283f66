/*
 * Blinking mine that pushes and damages the player's wheel on contact, then explodes and
 * deactivates itself. OnEnable restores the mine and starts the blink cycle through Invoke, which
 * OnDisable and a hit both cancel.
 */
using System.Collections;

using UnityEngine;

public class MineControl : MonoBehaviour {
	
	public GameObject explosionEffect; //mine destroyed
	
	private HealthControl healthControl;
	bool lightOn=true;
	
	private void Awake (){
		if (healthControl==null){healthControl=GameObject.FindWithTag(TagNames.Player).GetComponent<HealthControl>();}
	}

	void OnEnable(){
		lightOn=false;
		// Whole again even when it was hidden before its explosion could restore it.
		renderer.enabled=collider.enabled=true;
		renderer.materials[0].SetColor("_EmissiveColor",Color.white);
		// The mine starts white. The first switch after 0.2 seconds keeps it white for 0.6
		// seconds, then black for 0.2 seconds, and the cycle repeats.
		Invoke("SwitchLight",0.2f);
	}
	
	void OnDisable(){
		CancelInvoke();
	}
	
	void SwitchLight(){
		if (lightOn){
			lightOn=false;
			renderer.materials[0].SetColor("_EmissiveColor",Color.black);
			Invoke("SwitchLight",0.2f);
		}else{
			lightOn=true;
			renderer.materials[0].SetColor("_EmissiveColor",Color.white);
			Invoke("SwitchLight",0.6f);
		}
	}

	void OnCollisionEnter (Collision collision){

		foreach (ContactPoint contact in collision.contacts){
			if (contact.otherCollider.CompareTag(TagNames.Player)){
				// Applies an impulse of 1000 from the mine toward the wheel and 20 damage. The
				// break limits this to once per collision.
				contact.otherCollider.rigidbody.AddForce((contact.otherCollider.transform.position- transform.position).normalized *1000,ForceMode.Impulse);
				healthControl.GetDamage(20,true);
				if(Application.isMobilePlatform){Handheld.Vibrate();}
				StartCoroutine(ShowEffect());
				CancelInvoke();
				if (audio){
					audio.Play();
				}
				break;
			}
		}
	}
	
	IEnumerator ShowEffect(){//mine destroyed
		// Hides the mine and turns off its collider, so it cannot hit again while two effects, two
		// frames apart, and its sound play. It is restored before deactivating.
		collider.renderer.enabled=renderer.enabled=false;
		collider.enabled=false;
		GameObject myEffectRed= Instantiate(explosionEffect,transform.position+transform.up,transform.rotation) as GameObject;
		myEffectRed.renderer.material.SetColor("_EmissiveColor",Color.red);
		yield return null;
		yield return null;
		GameObject myEffectYellow= Instantiate(explosionEffect,transform.position+transform.up,transform.rotation) as GameObject;
		myEffectYellow.renderer.material.SetColor("_EmissiveColor",Color.yellow);
		if (audio){
			while (audio.isPlaying){
				yield return null;
			}
		}
		collider.renderer.enabled=renderer.enabled=true;
		collider.enabled=true;
		gameObject.SetActive(false);
	}
}
