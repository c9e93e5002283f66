/*
 * When the player enters, asks SpeedUpController to show the speed-up asset at position, passing
 * distForCapsule, which is 300 by default.
 */
using UnityEngine;

public class BarrierSpeedUpTrigger : MonoBehaviour 
{
	public float distForCapsule = 300;
	public Transform position;
	
	private SpeedUpController speedUpController;
		
	void Awake () 
	{
		speedUpController = GameObject.FindWithTag(TagNames.GameController).GetComponent<SpeedUpController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
			speedUpController.ShowSpeedUpAsset(position,distForCapsule);	
	}
}
