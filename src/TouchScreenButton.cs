/*
 * Base class for GUITexture buttons driven by touch; subclasses override TouchAwake, TouchUpdate
 * and TouchPhaseClick. Each frame, unless something is loading or clicks are off, the first touch
 * over the texture decides the state: beginning or sliding onto the button presses it, and lifting
 * it after a press clicks. Any other movement, or no touch over it, releases the button. A click
 * sets GlobalVariables.loading, then runs TouchPhaseClick either after the blink coroutine or at
 * once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUITexture))]
public class TouchScreenButton : MonoBehaviour
{
		[System.NonSerialized]
		public GameController gameController;
		[System.NonSerialized]
		public MenuController menuController;
		[System.NonSerialized]
		public bool clickEnabled = true;
		[System.NonSerialized]
		public bool blinkingButton = true;
		private bool touchBegan;
		private AudioSource clickSound;

		void Awake ()
		{
				clickSound = GameObject.FindWithTag (TagNames.SoundClick).GetComponent<AudioSource> ();
				gameController = GameObject.FindWithTag (TagNames.GameController).GetComponent<GameController> ();
				// Both controllers come from the same tagged object; GetComponent gives null for
				// whichever one that object lacks.
				menuController = GameObject.FindWithTag (TagNames.GameController).GetComponent<MenuController> ();
				TouchAwake ();
		}

		void Update ()
		{
				TouchUpdate ();
				if (!GlobalVariables.loading && clickEnabled) {
						foreach (Touch touch in Input.touches) {
								if (guiTexture.HitTest (touch.position)) {
										if (touch.phase == TouchPhase.Began) {
												PressButton ();
										} else if (touch.phase == TouchPhase.Moved) {
												// A finger sliding onto the button presses it just
												// as a new touch does.
												if (!touchBegan) {
														PressButton ();
												}
										} else if (touch.phase == TouchPhase.Ended && touchBegan) {
												if (blinkingButton) {
														guiTexture.enabled = true;
												}
												// Setting loading also stops every button's Update
												// from taking input, so a click is handled once;
												// nothing here clears it.
												GlobalVariables.loading = true;
												touchBegan = false;
												if (blinkingButton) {
														StartCoroutine (BlinkingButton ());
												} else {
														clickSound.Play ();
														TouchPhaseClick ();
												}
										} else if (touch.phase != TouchPhase.Stationary) {
												ReleaseButton ();
										}
										// Only the first touch over the button is handled each
										// frame.
										return; // ignore other touches
								}
						}
						// Reached when no touch is over the button, including when there are no
						// touches, so sliding off releases it.
						ReleaseButton ();
				}
		}

		/// <summary>
		/// Sound, 0.2 s, hide, 0.05 s, show, then click: TouchPhaseClick runs about 0.25 s after
		/// release.
		/// </summary>
		IEnumerator BlinkingButton ()
		{
				if (clickSound.volume > 0) {
						clickSound.Play ();
				}
				yield return new WaitForSeconds (0.2f);
				guiTexture.enabled = false;
				yield return new WaitForSeconds (0.05f);
				guiTexture.enabled = true;
				TouchPhaseClick ();
		}

		public virtual void TouchPhaseClick ()
		{

		}

		public virtual void TouchUpdate ()
		{
				
		}

		public virtual void TouchAwake ()
		{
				
		}

		private void PressButton ()
		{
				touchBegan = true;
				if (blinkingButton) {
						guiTexture.enabled = false;
				}
		}

		private void ReleaseButton ()
		{
				if (touchBegan) {
						touchBegan = false;
						if (blinkingButton) {
								guiTexture.enabled = true;
						}
				}
		}
}
