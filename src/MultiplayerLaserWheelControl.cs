using UnityEngine;

/// <summary>
/// Shows, hides and fires the opponent's laser, retracting it while something blocks it.
/// </summary>
public class MultiplayerLaserWheelControl : MonoBehaviour {
	public MultiplayerLaserWheelRadarTrigger laserRadar;
	public Transform laserGeo;
	
	private bool showLaser;
	private Animator myAnim;
	private float colliderDetected;
	
	void Awake () {
		myAnim = gameObject.GetComponent<Animator>();
	}
	
	public void LaserShootAtPlayer () {
		laserRadar.ShootAtPlayer();
	}
	
	public void LaserShoot (Vector3 pointHit) {
		laserRadar.ShootAtPoint(pointHit);
	}
	
	public void LaserShoot () {
		laserRadar.JustShoot();
	}
	
	//This function sets the behaviour of the anim controller and the order
	public void SetLaser (bool leftSide) {
		if (leftSide) {
			//Order to shows it
			ShowLaser = true;
		} else {
			//Changes the parents positions for the right side
			laserRadar.SetLaserRightSide();
			
			//Triggers the right side laser animation
			myAnim.SetBool("RightSide", true);
			
			//Order to shows it
			ShowLaser = true;
			
			//Sets the radar collider in the right position
			BoxCollider radarCollider = laserRadar.GetComponent<BoxCollider>();
			// Mirrors the radar and base colliders across X for the right side.
			radarCollider.center = new Vector3(-radarCollider.center.x, radarCollider.center.y, radarCollider.center.z);
			//And the base collider in right position too
			CapsuleCollider baseCollider = gameObject.GetComponent<CapsuleCollider>();
			baseCollider.center = new Vector3(-baseCollider.center.x, baseCollider.center.y, baseCollider.center.z);
			
			//Sets the scale to the right side
			laserGeo.localScale = new Vector3(-1,1,1);
		}
	}
	
	//-------------------------------------------------------------------------
	//Check the state of the laser
	private LaserWheelControl.LaserStates laserState = LaserWheelControl.LaserStates.Inside;
	public LaserWheelControl.LaserStates LaserState {
		get {return this.laserState;}
	}
	
	//Animate the laser to hide or show based on a bool
	public bool ShowLaser {
		set {
			// Only a change of value drives the animation.
			if (value != showLaser) {
				showLaser = value;
				
				// Going out starts only from fully inside and with no blocking collider.
				if (laserState == LaserWheelControl.LaserStates.Inside && showLaser && colliderDetected <= 0) {
					myAnim.enabled = true;
					PlayAudio();
					laserState = LaserWheelControl.LaserStates.GoingOut;
				} else if (laserState == LaserWheelControl.LaserStates.Ready) {
					// A laser that is out retracts when hidden or when something blocks it.
					if (!showLaser || colliderDetected > 0) {
						myAnim.enabled = true;
						PlayAudio();
						laserState = LaserWheelControl.LaserStates.GoingIn;
						//Disable the radar to not check the message anymore
						laserRadar.collider.enabled = false;
					}
				}
			}
		}
	}
	
	public bool ColliderDetected {
		get {return colliderDetected > 0;}
	}
	
	void Update () {
		// Blocking counts down half a second after the last contact.
		if (colliderDetected > 0) {
			colliderDetected -= Time.deltaTime;
			if (colliderDetected <= 0) {
				// Radar comes back when the block expires; a laser inside resumes its animation if it
				// is wanted.
				laserRadar.collider.enabled = true;
				//If is inside, enale the audio
				if (laserState == LaserWheelControl.LaserStates.Inside && showLaser) {
					PlayAudio();
					myAnim.enabled = true;
				}
			}
		}
	}
	
	#region Trigger functions
	void OnTriggerEnter (Collider other) {
		// Entry is handled the same as staying.
		OnTriggerStay(other);
	}
	
	void OnTriggerStay (Collider other) {
		// Only solid colliders block; triggers are ignored.
		if (!other.isTrigger) {
			//If detect any collider
			if (laserRadar.collider.enabled) {
				//Disable the detection to not check it anymore
				laserRadar.collider.enabled = false;
				//Send to the laser collider detection the function to calculate a new position
				laserRadar.ColliderDetected();
				
				//If the laser is active, play audio
				if (laserState == LaserWheelControl.LaserStates.Ready) {
					PlayAudio();
					myAnim.enabled = true;
				}
			}
			
			// Each contact renews the half-second block.
			colliderDetected = 0.5f;
		}
	}
	#endregion
	
	private void PlayAudio () {
		if (audio && audio.enabled) {
			audio.Play();
		}
	}
	
	/// <summary>
	/// Animation event at the end of going out; if conditions changed, the animation keeps playing.
	/// </summary>
	private void LaserReady () {
		//If showlaser is still active and the collider is deactive
		if (showLaser && colliderDetected <= 0) {
			myAnim.enabled = false;
			
			//Activates the detection to avoid problems with the wall
			laserState = LaserWheelControl.LaserStates.Ready;
			
			//Reset the position of the laser to not affect it
			laserRadar.ResetLaserPosition();
			
			//Enable the radar collider
			laserRadar.collider.enabled = true;
		} else {
			PlayAudio();
		}
		
	}
	
	/// <summary>
	/// Animation event at the end of going in; if the laser should be out again, the animation
	/// continues.
	/// </summary>
	private void LaserHidden () {
		//If showlaser is still too hidden
		if (!showLaser || colliderDetected > 0) {
			myAnim.enabled = false;
			
			//Activate the check for reversing the animation
			laserState = LaserWheelControl.LaserStates.Inside;
		} else {
			PlayAudio();
		}
	}
}
