using UnityEngine;

public class BarrierSpeedUpTrigger : MonoBehaviour 
{
	public float distForCapsule = 300;
	public Transform position;
	
	private SpeedUpController speedUpController;
		
	void Awake () 
	{
		speedUpController = GameObject.FindWithTag("GameController").GetComponent<SpeedUpController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
			speedUpController.ShowSpeedUpAsset(position,distForCapsule);	
	}
}
