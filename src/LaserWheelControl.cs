/*
 * Runs a side-mounted laser's extend and retract state machine and keeps it from deploying inside
 * walls. ShowLaser, OutOfAmmons and IsBusyShooting decide when to start the Animator, and
 * LaserReady and LaserHidden settle the state or reverse it. A solid collider touching this object
 * disables the radar, cancels the current shot and sets a 0.5 s timeout, which Update counts down
 * before the radar comes back. GamePaused and GameContinue pass the pause flag on to the radar.
 */
using UnityEngine;

public class LaserWheelControl : MonoBehaviour
{

		public enum LaserStates
		{
				GoingOut,
				Ready,
				GoingIn,
				Inside
		}
		private LaserStates laserState = LaserStates.Inside;
		public LaserWheelShootTrigger laserShoot;
		public LaserWheelRadarTrigger laserRadar;
		public Transform laserGeo;
		private bool showLaser, outOfAmmons, isBusyShooting;
		private Animator myAnim;
		private float colliderDetected;
		private bool gamePause;

		void Awake ()
		{
				myAnim = gameObject.GetComponent<Animator> ();
		}

		public bool IsBusyShooting {
				set {
						isBusyShooting = value;
						// The end of a shot is when a retraction deferred by ShowLaser or
						// OutOfAmmons actually happens, provided the laser is still Ready.
						if (!isBusyShooting) {
								if (!showLaser || outOfAmmons) {
										if (laserState == LaserStates.Ready) {
												myAnim.enabled = true;
												PlayAudio ();
												laserState = LaserStates.GoingIn;
												laserRadar.collider.enabled = false;
										}
								}
						}
				}
		}

		/// <summary>
		/// For the right side, the radar's box collider and this capsule collider are mirrored on
		/// x, and the mesh is flipped with scale -1.
		/// </summary>
		public void SetLaser (bool leftSide)
		{
				if (leftSide) {
						laserShoot.iAmLeftLaser = true;
						ShowLaser = true;
				} else {
						laserShoot.iAmLeftLaser = false;
						laserRadar.SetLaserRightSide ();
						myAnim.SetBool ("RightSide", true);
						ShowLaser = true;
						BoxCollider b = laserRadar.GetComponent<BoxCollider> ();
						b.center = new Vector3 (-b.center.x, b.center.y, b.center.z);
						CapsuleCollider c = gameObject.GetComponent<CapsuleCollider> ();
						c.center = new Vector3 (-c.center.x, c.center.y, c.center.z);
						laserGeo.localScale = new Vector3 (-1f, 1f, 1f);
				}
		}

		#region Laser Show Control

		public LaserStates LaserState {
				get {
						return laserState;
				}
		}

		public bool ShowLaser {
				set {
						if (value != showLaser) {
								showLaser = value;
								// Extending also needs no recent wall contact and some ammo left;
								// when it is blocked, Update's timeout restarts the animation
								// later.
								if (laserState == LaserStates.Inside && showLaser && colliderDetected <= 0f && !outOfAmmons) {
										myAnim.enabled = true;
										PlayAudio ();
										laserState = LaserStates.GoingOut;
								} else if (laserState == LaserStates.Ready) {
										if (!showLaser || colliderDetected > 0f) {
												// While a shot is in progress, retraction is
												// deferred until IsBusyShooting is set to false.
												if (!isBusyShooting) {
														myAnim.enabled = true;
														PlayAudio ();
														laserState = LaserStates.GoingIn;
														laserRadar.collider.enabled = false;
												}
										}
								}
						}
				}
		}

		public bool OutOfAmmons {
				set {
						if (value != outOfAmmons) {
								outOfAmmons = value;
								// The radar is switched off at once, so no new target is picked up
								// even while a shot finishes.
								if (outOfAmmons) {
										laserRadar.collider.enabled = false;
										if (laserState == LaserStates.Ready && !isBusyShooting) {
												myAnim.enabled = true;
												PlayAudio ();
												laserState = LaserStates.GoingIn;
										}
								}
						}
				}
		}

		#endregion

		public bool ColliderDetected {
				get {
						return colliderDetected > 0f;
				}
		}

		void Update ()
		{
				if (gamePause) {
						return;
				}
				// After the 0.5 s wall timeout runs out the radar is re-enabled while ammo remains;
				// a laser still inside restarts its animation if it is wanted.
				if (colliderDetected > 0f) { // for not blocking the laser radar
						colliderDetected -= Time.deltaTime;
						if (colliderDetected <= 0f) {
								laserRadar.collider.enabled = !outOfAmmons;
								if (laserState == LaserStates.Inside && showLaser && !outOfAmmons) {
										PlayAudio ();
										myAnim.enabled = true;
								}
						}
				}
		}

		#region Blocked in Wall Exception

		void OnTriggerEnter (Collider other)
		{
				OnTriggerStay (other);
		}

		void OnTriggerStay (Collider other)
		{
				if (!other.isTrigger) {
						if (laserRadar.collider.enabled) {
								// Only the first contact while the radar is on cancels targeting
								// and the current shot; each further contact frame just refreshes
								// the 0.5 s timeout.
								isBusyShooting = laserRadar.collider.enabled = false;
								laserRadar.ColliderDetected ();
								laserShoot.ColliderDetected ();
								if (laserState == LaserStates.Ready) {
										PlayAudio ();
										myAnim.enabled = true;
								}
						}
						colliderDetected = 0.5f;
				}
		}

		#endregion

		#region Sounds

		private void PlayAudio ()
		{
				if (audio && audio.enabled) {
						audio.Play ();
				}
		}

		private void LaserReady ()
		{
				// Settles as Ready only if the laser is still wanted and not blocked; otherwise
				// the state stays as it is and only the sound plays.
				if (showLaser && colliderDetected <= 0f) {
						myAnim.enabled = false;
						laserState = LaserStates.Ready;
						laserRadar.ResetLaserPosition ();
						laserRadar.collider.enabled = true;
				} else {
						PlayAudio (); // go in if now active to hide laser
				}
		}

		private void LaserHidden ()
		{
				// Stays inside only when unwanted or blocked; otherwise the state is left
				// unchanged and the sound is replayed.
				if (!showLaser || colliderDetected > 0f) {
						myAnim.enabled = false;
						laserState = LaserStates.Inside;
				} else {
						PlayAudio (); // come out if recently disactivate
				}
		}

		#endregion

	    #region Pause or Continue Game

		public void GamePaused ()
		{
				laserRadar.gamePause = gamePause = true;
		}

		public void GameContinue ()
		{
				laserRadar.gamePause = gamePause = false;
		}

		#endregion
}
