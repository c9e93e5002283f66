/*
 * Drives a jetpack's extend and retract cycle as a four-state machine. ShowJetpack starts the
 * Animator and GoingOut, and JetpackReady and JetpackHidden either settle the state or reverse it
 * depending on the current flag. Update animates the flame lights, particles, engine sound and
 * tilt only while Ready, or while retracting with the Animator off. SetJetpackPower sets the
 * targets that Update eases toward, and GamePaused freezes Update.
 */
using UnityEngine;

public class JetpackWheelControl : MonoBehaviour
{

		public enum JetpackStates
		{
				GoingOut,
				Ready,
				GoingIn,
				Inside
		}
		private JetpackStates jetpackState = JetpackStates.Inside;
		public Transform leftLight, rightLight;
		public AudioClip openingSound, closingSound;
		public AudioSource engineSound;
		public ParticleSystem leftParticle, rightParticle;
		private Animator myAnim;
		private bool showJetpack, gamePause;
		private float targetLight = 1f, targetAngle, angleX;

		void Awake ()
		{
				myAnim = gameObject.GetComponent<Animator> ();
		}

		void Start ()
		{
				// Without an AudioSource on this object, the separate engine sound object is
				// destroyed, and the later audio checks skip every engine-sound call.
				if (!audio) {
						Destroy (engineSound.gameObject);
				}
		}

		#region Show Jetpack

		public JetpackStates JetpackState {
				get {
						return jetpackState;
				}
		}

		public bool ShowJetpack {
				set {
						// Only a real change acts; a change during an animation just updates the
						// flag, which JetpackReady or JetpackHidden read to decide whether to
						// reverse direction.
						if (value != showJetpack) {
								showJetpack = value;
								if (jetpackState == JetpackStates.Inside && showJetpack) {
										myAnim.enabled = true;
										PlayAudio (openingSound);
										jetpackState = JetpackStates.GoingOut;
								} else if (jetpackState == JetpackStates.Ready && !showJetpack) {
										jetpackState = JetpackStates.GoingIn;
								}
						}
				}
		}

		#endregion

		void Update ()
		{
				if (gamePause) {
						return;
				}
				if (jetpackState == JetpackStates.Ready) {
						// Light scale eases toward targetLight at rate 5 per second; e.g. going
						// from 1 toward 5 with deltaTime 0.02, it covers 10% of the gap and
						// reaches 1.4.
						float alpha = Mathf.Lerp (leftLight.localScale.y, targetLight, Time.deltaTime * 5f);
						leftLight.localScale = rightLight.localScale = new Vector3 (1f, alpha, 1f);
						// With alpha 1 this gives 28 particles per second and a 0.06 s lifetime;
						// with alpha 5 it gives 100 and 0.1.
						leftParticle.emissionRate = rightParticle.emissionRate = 10f + alpha * 18f;
						leftParticle.startLifetime = rightParticle.startLifetime = 0.05f + alpha * 0.01f;
						if (audio) {
								if (alpha > 0.1f && !engineSound.isPlaying) {
										engineSound.Play ();
								} else if (alpha <= 0.1f && engineSound.isPlaying) {
										engineSound.Stop ();
								}
								engineSound.volume = audio.volume * alpha * 0.2f;
								engineSound.pitch = alpha * 0.5f;
						}
						// Euler x readings of 90 or more (negative angles wrap to near 360) are
						// replaced by the stored angleX, so a negative tilt keeps easing from its
						// own value.
						angleX = Mathf.Lerp (transform.localRotation.eulerAngles.x >= 90f ? angleX : transform.localRotation.eulerAngles.x, targetAngle, Time.deltaTime * 5f);
						transform.localRotation = Quaternion.Euler (angleX, 0f, 0f);
				} else if (jetpackState == JetpackStates.GoingIn && !myAnim.enabled) {
						float alpha = Mathf.Lerp (leftLight.localScale.y, 1f, Time.deltaTime * 10f);
						leftLight.localScale = rightLight.localScale = new Vector3 (1f, alpha, 1f);
						leftParticle.emissionRate = rightParticle.emissionRate = 0f;
						leftParticle.startLifetime = rightParticle.startLifetime = 0f;
						if (audio) {
								engineSound.volume = audio.volume * alpha * 0.2f;
								engineSound.pitch = alpha * 0.5f;
						}
						angleX = Mathf.Lerp (angleX, 0f, Time.deltaTime * 10f);
						transform.localRotation = Quaternion.Euler (angleX, 0f, 0f);
						// Once close to rest (scale at most 1.05, tilt within 0.05), the closing
						// animation starts; the state stays GoingIn until JetpackHidden changes
						// it.
						if (alpha <= 1.05f && angleX > -0.05f && angleX < 0.05) {
								if (audio) {
										engineSound.Stop ();
								}
								leftParticle.emissionRate = rightParticle.emissionRate = 0f;
								myAnim.enabled = true;
								PlayAudio (closingSound);
						}
				}
		}

		public void SetJetpackPower (float targetAngleValue = 0f, bool powering = false)
		{
				// Powering raises the light target to 5, otherwise 1; the tilt target is half the
				// given angle, e.g. 30 gives 15 degrees.
				targetLight = powering ? 5f : 1f;
				targetAngle = targetAngleValue * 0.5f;
		}

		#region Sounds

		private void PlayAudio (AudioClip sound)
		{
				if (audio && audio.enabled) {
						audio.clip = sound;
						audio.Play ();
				}
		}

		private void JetpackReady ()
		{
				if (showJetpack) {
						myAnim.enabled = false;
						jetpackState = JetpackStates.Ready;
				} else {
						jetpackState = JetpackStates.GoingIn;
						PlayAudio (closingSound);
				}
		}

		private void JetpackHidden ()
		{
				if (!showJetpack) {
						myAnim.enabled = false;
						jetpackState = JetpackStates.Inside;
				} else {
						jetpackState = JetpackStates.GoingOut;
						PlayAudio (openingSound); // come out if recently activate
				}
		}

		#endregion

		public bool GamePaused {
				set {
						gamePause = value;
				}
		}
}
