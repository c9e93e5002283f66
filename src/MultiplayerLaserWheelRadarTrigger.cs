using UnityEngine;

/// <summary>
/// Aims the opponent's laser and draws its shots on this player's screen.
/// </summary>
public class MultiplayerLaserWheelRadarTrigger : MonoBehaviour {
	public MultiplayerLaserWheelControl laserControl;
	public Transform laserTrans, laserTransPointer;
	public LineRenderer shootRenderer;
	public GameObject energyPrefab;
	public AudioSource shootAudio;
	
	public Color energyImpactColor = Color.white;
	
	private float myPlayerInRange;
	private Vector3 pointerPoint = new Vector3(0,0,0.85f);
	private Vector3 laserPoint = new Vector3(-1.24f, 0.15f, 0f);
	
	private Transform playerTrans;
	private Wheel wheelScript;
	
	void Awake () {
		playerTrans = GameObject.FindWithTag(TagNames.Player).transform;
		wheelScript = playerTrans.GetComponent<Wheel>();
	}
	
	#region Laser functions
	public void ShootAtPlayer () {
		//Play shoot audio
		PlayShootAudio();
		
		//Changes the rotation of the laser spawn to look at the player
		laserTrans.LookAt(playerTrans.position, laserTrans.parent.transform.up);
		
		//Sets the cilinder scale
		shootRenderer.SetPosition(1,new Vector3(0,0,Vector3.Distance(shootRenderer.transform.position, playerTrans.position)));
		
		//Shows the laser
		shootRenderer.enabled = true;
		
		//Sends a push to the player
		wheelScript.GetShootForce((playerTrans.position - transform.position).normalized * 1200, 10);
		
		//Hides the cilinder
		Invoke("HideLaserShot", 0.03f);
	}
	
	public void ShootAtPoint (Vector3 point) {
		//Play shoot audio
		PlayShootAudio();
		
		//Changes the rotation of the laser spawn to look at the point
		laserTrans.LookAt(point, laserTrans.parent.transform.up);
		
		//Sets the cilinder scale
		shootRenderer.SetPosition(1, new Vector3(0, 0, Vector3.Distance(shootRenderer.transform.position, point)));
		
		//Shows the laser
		shootRenderer.enabled = true;
		
		//Shows the effect of impact
		GameObject laserImpact = Instantiate(energyPrefab, point, transform.rotation * Quaternion.Euler(90, 0, 0)) as GameObject;
		// Needs the impact prefab's material to have an _EmissiveColor property.
		laserImpact.renderer.material.SetColor("_EmissiveColor", energyImpactColor);
		
		//Hides the cilinder
		Invoke("HideLaserShot", 0.03f);
	}
	
	public void JustShoot () {
		//Play shoot audio
		PlayShootAudio();
		
		//Sets the cilinder scale
		shootRenderer.SetPosition(1, new Vector3(0,0,500));
		
		//Shows the laser
		shootRenderer.enabled = true;

		//Hides the cilinder
		Invoke("HideLaserShot", 0.03f);
	}
	
	private void HideLaserShot () {
		shootRenderer.enabled = false;
	}
	
	public void SetLaserRightSide () {
		//Changes the localposition of the trans to the other side
		laserPoint = new Vector3(1.24f, 0.15f, 0f);
	}
	
	//Sets the local position of the transform
	public void ResetLaserPosition () {
		//Reset the position of the trans
		laserTransPointer.localPosition = pointerPoint;
		laserTrans.localPosition = laserPoint;
	}
	
	//Calculate the look at for the laser to wait for the player in a range
	private float timerResetPosition = 1;
	void Update () {
		//Check if the player is in range
		if (myPlayerInRange > 0) {
			myPlayerInRange -= Time.deltaTime;
			//If it isn't, clears the timer
			if (myPlayerInRange <= 0) {
				myPlayerInRange = 0;
			} else if (collider.enabled) {
				//If it is, lerp the rotation to the player position
				Vector3 targetPoint = playerTrans.position - laserTrans.position;
				// Follows the player only while the radar collider is on.
				laserTrans.rotation = Quaternion.Slerp(laserTrans.rotation, Quaternion.LookRotation(targetPoint, laserTrans.parent.transform.up), Time.deltaTime * 5);
			}
			//Sets the timer to 0
			timerResetPosition = 0;
		} else if (laserControl.LaserState == LaserWheelControl.LaserStates.Ready && timerResetPosition <= 1) {
			//Reset the rotation to the initial local position
			laserTrans.localRotation = Quaternion.Slerp(laserTrans.localRotation, Quaternion.identity, timerResetPosition);
			
			// The blend reaches 1 in about a quarter second, then the position is reset exactly.
			timerResetPosition += Time.deltaTime * 4;
			if (timerResetPosition > 1) {
				ResetLaserPosition();
			}
		}
	}
	#endregion
	
	#region Actions for other components
	//Play the shoot audio if exists
	private void PlayShootAudio() {
		if (shootAudio) {
			shootAudio.Play();
		}
	}
	
	//When the trigger detects a collider, stops the rotation reset
	public void ColliderDetected () {
		// Setting 1 stops the return blend until the player is next in range.
		timerResetPosition = 1;
	}
	#endregion
	
	//If the player is in range, sets the timer to count it
	private void OnTriggerStay (Collider other) {
		if (other.CompareTag(TagNames.Player)) {
			//Sets the timer in 0.5 seconds
			myPlayerInRange = 0.5f;
		}
	}
	
	//Reset the timer if player isn't longer in range
	private void OnTriggerExit (Collider other) {
		if (other.CompareTag(TagNames.Player)) {
			// Leaving ends tracking at once instead of waiting out the timer.
			myPlayerInRange = 0;
			ResetLaserPosition();
		}
	}
}
