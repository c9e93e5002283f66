/*
 * A capsule falls under its own gravity, breaks into two halves when the player hits it fast
 * enough, and then hides itself. GravityDirection sets gravity opposite the given vector at 20
 * units per second squared; FixedUpdate applies it to the whole capsule, or after a break to both
 * halves with a growing factor. A break speeds the player up and counts toward an achievement;
 * once neither half is visible, the capsule is restored and deactivated. Pause saves velocities
 * and continue restores them, and a teleport deactivates the capsule.
 */
using UnityEngine;

public class SpeedUpCapsule : MonoBehaviour
{

		public Rigidbody leftCapsule, rightCapsule;
		public GameObject showTarget;
		public AudioSource bumpSound;
		private Vector3 velocityPause = Vector3.zero,
						velocityLeftPause = Vector3.zero,
						velocityRightPause = Vector3.zero,
						accelerationGravity = Vector3.zero;
		private bool gamePause, capsuleBroken;
		private float capsuleBrokenTimer = 1f, speedLevel;
		private SpeedUpController speedUpController;
		private int numCapsuleBroken;
		private MyGooglePlay myGooglePlay;
		private NotificationsControl notificationsControl;
	  #region MonoBehaviour

		void Awake ()
		{
				speedUpController = GameObject.FindWithTag (TagNames.GameController).GetComponent<SpeedUpController> ();
				notificationsControl = GameObject.FindWithTag (TagNames.Notifications).GetComponent<NotificationsControl> ();

				NotificationCentre.AddObserver (this, "GameContinue");
				NotificationCentre.AddObserver (this, "GamePaused");
		}

		void Start ()
		{
				myGooglePlay = GameObject.FindWithTag (TagNames.GooglePlay).GetComponent<MyGooglePlay> ();
				// The break threshold in relative speed grows with player level; e.g. level 5
				// gives 50 + 20 = 70.
				speedLevel = 50f + GameObject.FindWithTag (TagNames.GameController).GetComponent<GameController> ().PlayerExpLevel * 4f;
				// The object starts inactive; because OnEnable and OnDisable manage the teleport
				// subscription, it only listens while active.
				gameObject.SetActive (false);
		}

		void RestoreCapsule ()
		{
				// Restores the unbroken state: the whole body is dynamic with its collider on, and
				// the halves are kinematic, without colliders and back at the local origin, with
				// the left one turned 180 degrees.
				capsuleBroken = rigidbody.isKinematic = false;
				rigidbody.collider.enabled = true;
				rigidbody.velocity = rightCapsule.velocity = leftCapsule.velocity = Vector3.zero;
				leftCapsule.isKinematic = rightCapsule.isKinematic = true;
				rightCapsule.collider.enabled = leftCapsule.collider.enabled = false;
				leftCapsule.transform.localPosition = rightCapsule.transform.localPosition = Vector3.zero;
				rightCapsule.transform.localRotation = Quaternion.identity;
				leftCapsule.transform.localRotation = Quaternion.Euler (0f, 180f, 0f); 
		}

		void FixedUpdate ()
		{
				if (gamePause) {
						return;
				}
				if (capsuleBroken) {
						// The factor starts at 1 and grows by the frame time, so the halves fall
						// faster; e.g. about 2x gravity after one second.
						rightCapsule.AddForce (accelerationGravity * capsuleBrokenTimer, ForceMode.Acceleration);
						leftCapsule.AddForce (accelerationGravity * capsuleBrokenTimer, ForceMode.Acceleration);
						capsuleBrokenTimer += Time.deltaTime;
						if (!rightCapsule.renderer.isVisible && !leftCapsule.renderer.isVisible) {
								RestoreCapsule ();
								gameObject.SetActive (false);
						}
				} else {
						rigidbody.AddForce (accelerationGravity, ForceMode.Acceleration);
				}
		}

		void OnCollisionEnter (Collision collisionInfo)
		{
				// Only the first contact with a player collider is handled; the method returns
				// after it whatever the speed.
				foreach (ContactPoint contact in collisionInfo.contacts) {
						if (contact.otherCollider.CompareTag (TagNames.Player)) {
								if (collisionInfo.relativeVelocity.magnitude > speedLevel) {
										rigidbody.isKinematic = capsuleBroken = true;
										capsuleBrokenTimer = 1f;
										rigidbody.collider.enabled = false;
										leftCapsule.isKinematic = rightCapsule.isKinematic = false;
										rightCapsule.collider.enabled = leftCapsule.collider.enabled = true;
										// Each half gets the player's velocity times 8 plus a push
										// of 150 along the player's right, with the left half
										// pushed the opposite way.
										rightCapsule.AddForce (contact.otherCollider.rigidbody.velocity * 8f + contact.otherCollider.transform.right * 150f, ForceMode.Impulse);
										leftCapsule.AddForce (contact.otherCollider.rigidbody.velocity * 8f - contact.otherCollider.transform.right * 150f, ForceMode.Impulse);
										showTarget.SetActive (false);
										if (audio) {
												audio.Play ();
										}
										speedUpController.IncreaseSpeed ();
										numCapsuleBroken++;
										// From the second break on, each break reports the count
										// and shows a notification.
										if (numCapsuleBroken >= 2) { // unlock achievement
												if (myGooglePlay.Authenticated) {
														myGooglePlay.UnlockAchievementCapsuleSpeedUp (numCapsuleBroken);
												}
												notificationsControl.ShowNotification (numCapsuleBroken.ToString () + " Speed Up Capsule broken.", false, false);
										}
								} else if (bumpSound && collisionInfo.relativeVelocity.magnitude > 20f) {
										bumpSound.Play ();
								}
				
								return;
						}
				}
		}

		void OnEnable ()
		{
				EventManager.TeleportedEvents += Teleporting;
				showTarget.SetActive (true);
		}

		public Vector3 GravityDirection {
				set {
						rigidbody.velocity = Vector3.zero;
						// Each call also zeroes the velocity and gives the capsule a random
						// orientation.
						accelerationGravity = value * -20f;
						transform.rotation = Random.rotation;
				}
		}

		void OnDisable ()
		{
				EventManager.TeleportedEvents -= Teleporting;
				// Disabling while broken puts the halves back, so the next activation starts
				// whole.
				if (capsuleBroken) {
						RestoreCapsule ();
				}
		}

		#endregion

		#region Teleport

		void Teleporting ()
		{
				gameObject.SetActive (false);
		}

		#endregion

		#region Pause or Continue Game

		public void GamePaused ()
		{
				gamePause = true;
				if (capsuleBroken) {
						velocityLeftPause = leftCapsule.velocity;
						velocityRightPause = rightCapsule.velocity;
						leftCapsule.velocity = rightCapsule.velocity = Vector3.zero;
						leftCapsule.isKinematic = rightCapsule.isKinematic = true;
				} else {
						// The velocity is stored and the body made kinematic so it stays still
						// while paused; GameContinue restores both.
						velocityPause = rigidbody.velocity;
						rigidbody.velocity = Vector3.zero;
						rigidbody.isKinematic = true;
				}
		}

		public void GameContinue ()
		{
				gamePause = false;
				if (capsuleBroken) {
						leftCapsule.isKinematic = rightCapsule.isKinematic = false;
						leftCapsule.velocity = velocityLeftPause;
						rightCapsule.velocity = velocityRightPause;
				} else {
						rigidbody.isKinematic = false;
						rigidbody.velocity = velocityPause;
				}
		}

		#endregion
}
