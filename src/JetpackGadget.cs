/*
 * Drives the jetpack gadget held in the manual gadget button. Collecting it sets six seconds of
 * charge; if the jetpack is not yet stored, LoadJetpack opens the wheel doors, spawns the jetpack
 * model and loads the button. While the jetpack is active, StartJetpack drains the charge and
 * ramps thrust through SetJetpackPower. Running dry starts LevelRunOut and removal starts
 * JetpackRemoved; both retract the model before destroying it, returning slots and closing the
 * doors. removingGadget blocks activation and a second removal while that runs.
 */
using UnityEngine;
using System.Collections;

public class JetpackGadget : MonoBehaviour 
{
	public JoypadControl joypadControl;
	public GameObject jetpackPrefab;
	public GadgetsList gadgetsInventory;
	public NotificationsControl notificationsControl;
	private Gadget jetpack;
	private Gadgets gadgets;
	private float chargeLevel;
	private JetpackWheelControl jetpackControl;
	private bool removingGadget;
	private Wheel wheelControl;
	private float timerActivated;
	private bool gamePaused;
	
	// Start is called before scene loads
	void Awake ()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		wheelControl = GameObject.FindWithTag ( TagNames.Player ).GetComponent<Wheel>();
		gadgets = GetComponent<Gadgets>();
	}
	
	// Use this for initialization
	void Start () 
	{
		jetpack = gameObject.GetComponent<Gadgets>().jetpack;
		jetpack.Collected = CollectedJetpack;
		jetpack.Activate = ActivateJetpack;
		jetpack.Deactivate = DeactiveJetpack;
		jetpack.Remove = RemoveJetpack;
	}
	
	// Jetpack has been collected
	public void CollectedJetpack ()
	{
		if ( jetpack.stored ) 
		{
			gadgets.PlayAudio ();
			chargeLevel = 6f;
			// 0.166 maps the six-second charge onto the gauge: 6 * 0.166 = 0.996, which is about
			// full.
			joypadControl.manualGadgetButton.LevelAmount = chargeLevel * 0.166f;
		}
		else if ( gadgetsInventory.SlotsAvailable + gadgets.GetManualGadgetSlots() >= jetpack.Slots )
		{
			gadgets.PlayAudio ();
			chargeLevel = 6f;
			StartCoroutine ( LoadJetpack() );
		}
		else
		{
			notificationsControl.ShowNotification("No Slots available for the gadget!", false, false );
		}
	}

	public void ActivateJetpack ()
	{
		if ( jetpack.active || chargeLevel <= 0 || removingGadget || wheelControl.IsTeleportedElsewhere ) return;
		
		jetpack.active = true;
		StartCoroutine ( StartJetpack () );
	}
	
	public void DeactiveJetpack ()
	{
		jetpack.active = false;
		timerActivated = 0;
		SetJetpackPower();
	}
	
	public void RemoveJetpack ()
	{
		if ( jetpack.stored && !removingGadget ) 
		{
			SetJetpackPower ();
			removingGadget = true;
			// LevelRunOut was started by name, which lets it be stopped here by name, so
			// JetpackRemoved alone finishes the teardown.
			StopCoroutine ("LevelRunOut");
			StartCoroutine ( JetpackRemoved () );
		}
	}
	
	private IEnumerator StartJetpack ()
	{
		while ( jetpack.active )
		{
			// Paused or teleported frames neither drain charge nor add thrust. They also reset
			// timerActivated, so thrust ramps up again from zero.
			if ( !wheelControl.IsTeleportedElsewhere && !gamePaused )
			{
				timerActivated += Time.deltaTime;
				chargeLevel -= Time.deltaTime;
				SetJetpackPower ( timerActivated );
				joypadControl.manualGadgetButton.LevelAmount = chargeLevel * 0.166f;
			}
			else
			{
				timerActivated = 0f;
			}
			
			if ( chargeLevel <= 0 )
			{
				timerActivated = 0f;
				jetpack.active = false;
				StartCoroutine ("LevelRunOut");	
				SetJetpackPower ();
				yield break;
			}
			
			yield return null;
		}
		
		SetJetpackPower ();
	}

	private void SetJetpackPower ( float timeActive = 0 )
	{
		if ( timeActive > 0 )
		{
			// The requested force grows with the time the jetpack is held: after 0.5 s it is 200 *
			// 0.5 = 100. The value the wheel returns, plus 10, drives the model.
			float power = wheelControl.JetpackGadgetForce ( 200 * timeActive );
			jetpackControl.SetJetpackPower( power + 10, true );
		}
		else
		{
			wheelControl.JetpackGadgetForce ( 0 );
			jetpackControl.SetJetpackPower( 0, false );
		}
	}
	
	private IEnumerator LevelRunOut ()
	{
		
		jetpackControl.ShowJetpack = false;
		joypadControl.ManualGadgetUnload();
		
		while ( jetpackControl.JetpackState != JetpackWheelControl.JetpackStates.Inside )
		{
			yield return null;
		}
		
		// Collecting the jetpack again during the retraction refills chargeLevel while it is still
		// stored, so this recheck shows the jetpack again instead of destroying it.
		if ( chargeLevel <= 0 )
		{
			Destroy ( jetpackControl.gameObject );
			gadgetsInventory.SlotsAvailable += jetpack.Slots;
			jetpack.stored  = false;
			gadgets.doorsControl.OpenDoors = false;
		}
		else
		{
			jetpackControl.ShowJetpack = true;
			joypadControl.ManualGadgetLoad ( jetpack, GadgetButtonControl.TankType.Level , "");
		}
	}

	private IEnumerator LoadJetpack ()
	{
		// The doors start opening first, so they open while the old manual gadget is being
		// removed.
		gadgets.doorsControl.OpenDoors = true;
		
		while ( gadgets.GetManualGadget() != null ) 
		{
			gadgets.GetManualGadget().Remove();
			yield return new WaitForSeconds (0.1f);
		}
		
		gadgetsInventory.SlotsAvailable -= jetpack.Slots;
		jetpack.stored = true;
		
		while ( gadgets.doorsControl.DoorState != WheelDoorsControl.DoorStates.Opened ) 
		{
			yield return null;
		}
		
		GameObject myJetpack = Instantiate ( jetpackPrefab ) as GameObject;
		// SetParent with false keeps the prefab's local position, rotation and scale under the
		// doors' parent.
		myJetpack.transform.SetParent ( gadgets.doorsControl.gameObject.transform.parent, false );
		jetpackControl = myJetpack.GetComponent<JetpackWheelControl>();
		jetpackControl.ShowJetpack = true;
		
		while( jetpackControl.JetpackState != JetpackWheelControl.JetpackStates.Ready )
		{
			yield return null;
		}
		
		joypadControl.ManualGadgetLoad ( jetpack, GadgetButtonControl.TankType.Level , "");
	}
		
	private IEnumerator JetpackRemoved ()
	{
		jetpackControl.ShowJetpack = jetpack.active = false;
		SetJetpackPower ();
		joypadControl.ManualGadgetUnload();

		while ( jetpackControl.JetpackState != JetpackWheelControl.JetpackStates.Inside )
		{
			yield return null;
		}
	
		Destroy ( jetpackControl.gameObject );
		gadgetsInventory.SlotsAvailable += jetpack.Slots;
		jetpack.stored  = false;
		gadgets.doorsControl.OpenDoors = false;
		// This flag is cleared last, so activation and removal stay blocked until the model is
		// gone.
		removingGadget = false;
	}

	public void GamePaused ()
	{
		gamePaused = true;
		// The jetpack model exists only after LoadJetpack has spawned it.
		if ( jetpackControl != null )
		{
			jetpackControl.GamePaused = true;
		}
	}
	
	public void GameContinue ()
	{
		gamePaused = false;
		if ( jetpackControl != null )
		{
			jetpackControl.GamePaused = false;
		}
	}
}
