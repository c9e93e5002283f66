/*
 * Runs a speed-up gate that starts inactive and is switched off again after use or when a teleport
 * event fires. Touching it raises the speed through SpeedUpController and hides the glass and base
 * while its sound plays. It then restores them and deactivates the gate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrierSpeedUp : MonoBehaviour 
{
	public GameObject glassGM,baseGM;
	
	private SpeedUpController speedUpController;
	
	void Awake () 
	{
		speedUpController = GameObject.FindWithTag(TagNames.GameController).GetComponent<SpeedUpController>();
		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			if(audio.volume > 0)
				audio.Play();
			speedUpController.IncreaseSpeed();
			StartCoroutine(DisableBarrier());	
		}
	}
	
	IEnumerator DisableBarrier()
	{
		glassGM.SetActive(false);
		baseGM.SetActive(false);
		// If the sound was not played because the volume is 0, isPlaying is false and the gate
		// closes at once.
		while(audio.isPlaying)
			yield return null;
		glassGM.SetActive(true);
		baseGM.SetActive(true);
		gameObject.SetActive(false);
	}
	
	void OnDisable() 
	{
		EventManager.TeleportedEvents -= Teleporting;
	}
	
	void OnEnable() 
	{
		// Shown whole again even when a teleport cut DisableBarrier short.
		glassGM.SetActive(true);
		baseGM.SetActive(true);
		EventManager.TeleportedEvents += Teleporting;
	}
	
	void Teleporting()
	{
		gameObject.SetActive(false);
	}
}
