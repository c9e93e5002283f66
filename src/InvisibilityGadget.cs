/*
 * Runs the invisibility gadget held in the joypad's manual gadget button. Collecting it either
 * loads it or refills its five-second timer. Activating it starts EnableInvisibility, which plays
 * a growing and shrinking flash around the wheel, switches the wheel's invisibility at the flash
 * peak and drains the timer. The gadget is unloaded and its slots returned when the timer runs out
 * or when it is removed, and pause events freeze the timer through gamePause.
 */
using UnityEngine;
using System.Collections;

public class InvisibilityGadget : MonoBehaviour 
{
	public JoypadControl joypadControl;
	public RectTransform flashInvisibility;
	private Gadgets gadgets;
	private GadgetsList gadgetsInventory;
	private Gadget invisibility;
	private NotificationsControl notificationsControl;
	private Wheel wheelScript;
	private Camera mainCamera;
	private float timeGadget;
	private bool gamePause;
	
	// Start is called before scene loads
	void Awake ()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		gadgetsInventory = GameObject.FindWithTag ( TagNames.GadgetsInventory ).GetComponent<GadgetsList>();	
		notificationsControl = GameObject.FindWithTag ( TagNames.Notifications ).GetComponent<NotificationsControl>();
		wheelScript = GameObject.FindWithTag ( TagNames.Player ).GetComponent<Wheel>();
		mainCamera = GameObject.FindWithTag ( TagNames.MainCamera ).GetComponent<Camera>();
		gadgets = gameObject.GetComponent<Gadgets>();
	}
	
	// Assign the gadget handlers on start
	void Start ()
	{
		invisibility = gameObject.GetComponent<Gadgets>().invisibility;
		invisibility.Collected = CollectedInvisibility;
		invisibility.Activate = ActivateInvisibility;
		invisibility.Deactivate = DeactivateInvisibility;
		invisibility.Remove = RemoveInvisibility;
		// This runs once in Start, so the flash's base size is scaled by GetMinProporsion only a
		// single time.
		flashInvisibility .sizeDelta = new Vector2 ( flashInvisibility.sizeDelta.x * GlobalVariables.GetMinProporsion(), flashInvisibility.sizeDelta.y * GlobalVariables.GetMinProporsion() );
	}

	public void CollectedInvisibility ()
	{
		if ( invisibility.stored )
		{
			gadgets.PlayAudio ();
			timeGadget = 5f;
			joypadControl.manualGadgetButton.LevelAmount = 1.0f;
		}
		else if ( gadgetsInventory.SlotsAvailable + gadgets.GetManualGadgetSlots() >= invisibility.Slots )
		{
			// This branch is reached when the free slots plus those of the loaded manual gadget
			// cover the cost. The loaded gadget's slots count because LoadInvisibility removes
			// that gadget before it reserves slots.
			gadgets.PlayAudio ();
			timeGadget = 5f;
			StartCoroutine ( LoadInvisibility() );
		}
		else
		{
			notificationsControl.ShowNotification("No Slots available for the gadget!", false, false );
		}
	}
	
	public void ActivateInvisibility ()
	{
		if (invisibility.active || wheelScript.IsTeleportedElsewhere ) return;
		
		invisibility.active = true;

		// Stops every coroutine on this component, including an earlier EnableInvisibility, so a
		// single run drives the flash and the timer.
		StopAllCoroutines ();
		StartCoroutine ( EnableInvisibility () );
	}
	
	public void DeactivateInvisibility ()
	{
		// Only the flag is cleared; the EnableInvisibility loop sees it, ends the effect and keeps
		// whatever time is left for the next activation.
		invisibility.active = false;
	}
	
	public void RemoveInvisibility ()
	{
		if ( invisibility.stored  ) 
		{	
			invisibility.active = invisibility.stored = false;
			joypadControl.ManualGadgetUnload();
			gadgetsInventory.SlotsAvailable += invisibility.Slots;
		}
	}

	private IEnumerator LoadInvisibility ()
	{
		// Calls Remove on whatever manual gadget is loaded, checking again every 0.1 s until the
		// button is empty.
		while ( gadgets.GetManualGadget() != null ) 
		{
			gadgets.GetManualGadget().Remove();
			yield return new WaitForSeconds (0.1f);
		}
		
		gadgetsInventory.SlotsAvailable -= invisibility.Slots;
		invisibility.stored = true;
		
		joypadControl.ManualGadgetLoad ( invisibility, GadgetButtonControl.TankType.Level , "");
	}

	private IEnumerator EnableInvisibility ()
	{
		flashInvisibility.gameObject.SetActive ( true );
		FlashSize( 1f );
		if ( flashInvisibility.audio.volume > 0 ) flashInvisibility.audio.Play ();
		yield return new WaitForEndOfFrame ();
		FlashSize( 2f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 3f );
		yield return new WaitForEndOfFrame ();
		wheelScript.WheelInvisible = true;
		FlashSize( 2f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 1f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 0f );
		
		float minTime = 0.25f;
		// && binds tighter than ||, so the loop runs while the gadget is active with time left,
		// and always for at least 0.25 s of unpaused time. The gauge shows timeGadget * 0.2: 5 s
		// gives 1.0 and 2.5 s gives 0.5.
		while ( invisibility.active && timeGadget > 0 || minTime > 0 )
		{
			if ( !gamePause )
			{
				timeGadget -= Time.deltaTime;
				minTime  -= Time.deltaTime;
				joypadControl.manualGadgetButton.LevelAmount = timeGadget * 0.2f;
			}
			yield return null;
		}

		while ( gamePause ) yield return null;
		
		// Only an expired timer unloads the gadget and returns its slots; an early deactivation
		// leaves it stored with its remaining time.
		if ( timeGadget <= 0 )
		{
			invisibility.active = invisibility.stored = false;
			gadgetsInventory.SlotsAvailable += invisibility.Slots;
			joypadControl.ManualGadgetUnload();
		}
		
		FlashSize( 1f );
		if ( flashInvisibility.audio.volume > 0 ) flashInvisibility.audio.Play ();
		yield return new WaitForEndOfFrame ();
		FlashSize( 2f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 3f );
		yield return new WaitForEndOfFrame ();
		wheelScript.WheelInvisible = false;
		FlashSize( 2f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 1f );
		yield return new WaitForEndOfFrame ();
		FlashSize( 0f );

		// wait till sound finished
		while ( flashInvisibility.audio.isPlaying )
		{
			yield return null;
		}

		flashInvisibility.gameObject.SetActive ( false );

		
	}

	private void FlashSize ( float size  )
	{
		float flashProporsion = 1f;
		
		if ( size != 0 )
		{
			Vector3 flashPosition = mainCamera.WorldToViewportPoint ( wheelScript.transform.position );
			flashInvisibility.anchoredPosition = new Vector2( flashPosition.x * Screen.width, flashPosition.y * Screen.height  );
			
			// Beyond a depth of 5.7 the flash shrinks with distance: z = 10 gives 10 * -0.09 +
			// 1.513 = 0.613, and from about 15.7 the clamp holds it at 0.1. At 5.7 the formula
			// gives 1.0, so the scale does not jump.
			if ( flashPosition.z > 5.7f )
			{
				flashProporsion = Mathf.Clamp ( flashPosition.z * -0.09f + 1.513f, 0.1f, 1f );
			}
		}
		
		flashInvisibility.localScale = new Vector3 ( size, size ) * flashProporsion;
	}
	
	public void GamePaused ()
	{
		//switch game paused
		gamePause = true;
	}

	// Resumes game when user selects continue
	public void GameContinue ()
	{
		gamePause = false;
	}
}
