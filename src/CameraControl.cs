/*
 * Follows a target each physics step. The position eases toward cameraPosition at a rate of
 * deltaTime*20, and the rotation slerps toward looking at cameraLookAt, using cameraPosition's up
 * vector. The GamePaused and GameContinue notifications registered in Awake freeze and resume it.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	
	public Transform cameraPosition;
	public Transform cameraLookAt;

	private Vector3 distance;
	private bool gamePause;
	
	void Awake () 
	{	
		NotificationCentre.AddObserver(this,"GameContinue");
		NotificationCentre.AddObserver(this,"GamePaused");
	}

	void FixedUpdate() 
	{
		if(gamePause)
		{
			return;
		}
		
		transform.position = Vector3.Lerp(transform.position,cameraPosition.position,Time.deltaTime*20f);
		Quaternion wantedRotation = Quaternion.LookRotation(cameraLookAt.position - transform.position,cameraPosition.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime *3);	
	}
	
	
////////////////NOTIFICATIONS////////////////////////////
	
	public void GamePaused()
	{
		gamePause = true;
	}
	
	public void GameContinue()
	{
		gamePause = false;
	}
}
