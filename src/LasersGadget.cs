/*
 * Runs the laser gadget held in the joypad's fire gadget button as a pair of guns, left and right,
 * with a limited shot count. Collecting it refills the shots to maxShootAvailable; if the lasers
 * are not stored, LoadLasers opens the wheel doors and spawns both guns. Each press fires through
 * ActivateLasers. An empty count starts LasersOutOfAmmons and removal starts LasersRemoved; both
 * retract the guns, destroy them, return slots and close the doors. In multiplayer with sync
 * enabled, loading and unloading are mirrored to the other players by RPC.
 */
using UnityEngine;
using System.Collections;

public class LasersGadget : MonoBehaviour 
{
	public JoypadControl joypadControl;
	public GameObject laserPrefab;
	private Gadgets gadgets;
	private GadgetsList gadgetsInventory;
	private Gadget lasers;
	private NotificationsControl notificationsControl;
	private int maxShootAvailable = 5;
	private int shootAvailable;
	private LaserWheelControl laserControlR;
	private LaserWheelControl laserControlL;
	private Wheel wheelControl;
	private bool removingGadget;
	private bool laserLeftForceShot = true;

	// Start is called before scene loads
	void Awake ()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		gadgetsInventory = GameObject.FindWithTag ( TagNames.GadgetsInventory ).GetComponent<GadgetsList>();	
		notificationsControl = GameObject.FindWithTag ( TagNames.Notifications ).GetComponent<NotificationsControl>();
		wheelControl = GameObject.FindWithTag ( TagNames.Player ).GetComponent<Wheel>();
		gadgets = GetComponent<Gadgets>();
		// Multiplayer levels double the shot count to 10.
		if ( GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer )
		{
			maxShootAvailable = 10;
		}
	}

	// Use this for initialization
	void Start () 
	{
		lasers = gameObject.GetComponent<Gadgets>().lasers;
		lasers.Collected = CollectedLasers;
		lasers.Activate = ActivateLasers;
		lasers.Deactivate = DeactiveLasers;
		lasers.Remove = RemoveLasers;
	}

	// Lasers have been collected
	public void CollectedLasers ()
	{
		if ( audio.volume > 0 ) audio.Play ();

		if ( lasers.stored ) 
		{
			shootAvailable = maxShootAvailable;
			joypadControl.fireGadgetButton.CounterValue = shootAvailable.ToString ();
		}
		else if ( gadgetsInventory.SlotsAvailable + gadgets.GetFireGadgetSlots() >= lasers.Slots )
		{
			// The slots held by the loaded fire gadget count as free, because LoadLasers removes
			// that gadget first.
			shootAvailable = maxShootAvailable;
			StartCoroutine ( LoadLasers() );
			// Other players are told only about a new load; a refill while the lasers are stored
			// sends nothing.
			if ( GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled )
			{
				GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("LoadLasers", RPCMode.Others, new object[] {});
			}
		}
		else
		{
			notificationsControl.ShowNotification("No Slots available for the gadget!", false, false );
		}
	}

	public void ActivateLasers ()
	{
		// The active flag allows one firing attempt per press, and DeactiveLasers clears it for
		// the next press.
		if (lasers.active || wheelControl.IsTeleportedElsewhere ) return;
		
		lasers.active = true;

		bool shoot = false;
		
		// A press costs one shot below, however many guns fire on it.
		if ( shootAvailable > 0 && laserControlL.LaserState == LaserWheelControl.LaserStates.Ready && laserControlL.laserShoot.Shoot ( false ) ) 
		{
			shoot = true;
		}
		
		if ( shootAvailable > 0 && laserControlR.LaserState == LaserWheelControl.LaserStates.Ready && laserControlR.laserShoot.Shoot ( false ) ) 
		{
			shoot = true;
		}
		
		// Force to shoot with any gun that is able to shoot

		if ( !shoot && shootAvailable > 0 )
		{
			// laserLeftForceShot alternates which gun a forced shot tries first. After the left
			// gun fires, the flag is false, so the next forced shot tries the right gun first; a
			// right-gun shot sets the flag back to true.
			if ( laserLeftForceShot )
			{
				if ( laserControlL.LaserState == LaserWheelControl.LaserStates.Ready && laserControlL.laserShoot.Shoot ( true ) ) 
				{
					shoot = true;
					laserLeftForceShot = false;
				}
				else if ( laserControlR.LaserState == LaserWheelControl.LaserStates.Ready && laserControlR.laserShoot.Shoot ( true ) ) 
				{
					shoot = true;
					laserLeftForceShot = true;
				}
			}
			else
			{
				if ( laserControlR.LaserState == LaserWheelControl.LaserStates.Ready && laserControlR.laserShoot.Shoot ( true ) ) 
				{
					laserLeftForceShot = true;
					shoot = true;
				}
				else if ( laserControlL.LaserState == LaserWheelControl.LaserStates.Ready && laserControlL.laserShoot.Shoot ( true ) ) 
				{
					shoot = true;
					laserLeftForceShot = false;
				}
			}
		}
		
		if ( shoot )
		{
			shootAvailable--;

			// This coroutine is started by name so that RemoveLasers can stop it with
			// StopCoroutine by the same name.
			if ( shootAvailable == 0 )
			{
				StartCoroutine ( "LasersOutOfAmmons" );
			}
			
			joypadControl.fireGadgetButton.CounterValue = shootAvailable.ToString ();
		}

	}

	public void DeactiveLasers ()
	{
		lasers.active = false;
	}

	public void RemoveLasers ()
	{
		if ( lasers.stored && !removingGadget ) 
		{
			removingGadget = true;
			StopCoroutine ("LasersOutOfAmmons" );
			StartCoroutine ( LasersRemoved () );
		}
	}
	
	/// <summary>
	/// The button is unloaded at once, and the guns retract one after the other, 0.1 s apart.
	/// </summary>
	private IEnumerator LasersOutOfAmmons ()
	{
		joypadControl.FireGadgetUnload ();
		laserControlL.OutOfAmmons = true;
		laserControlL.ShowLaser = false;
		yield return new WaitForSeconds (0.1f);
		laserControlR.OutOfAmmons = true;
		laserControlR.ShowLaser = false;
		
		// Waits for both guns to reach Inside before deciding, because a pickup in the meantime
		// may have refilled shootAvailable.
		while (  laserControlL.LaserState != LaserWheelControl.LaserStates.Inside ||  laserControlR.LaserState != LaserWheelControl.LaserStates.Inside )
		{
			yield return null;
		}

		// A count that is still zero means no refill arrived during the retraction; otherwise the
		// guns redeploy below with the refilled count.
		if ( shootAvailable == 0 )
		{
			// empty so remove all
			Destroy ( laserControlL.gameObject );
			Destroy ( laserControlR.gameObject );
			gadgetsInventory.SlotsAvailable += lasers.Slots;
			lasers.active = lasers.stored  = false;
			gadgets.doorsControl.OpenDoors = false;

			// sync for all other players
			if ( GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled )
			{
				GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("UnloadLasers", RPCMode.Others, new object[] {});
			}
		}
		else
		{
			// still some shooting left to do
			laserControlL.OutOfAmmons = false;
			laserControlL.ShowLaser = true;
			yield return new WaitForSeconds (0.1f);
			laserControlR.OutOfAmmons = false;
			laserControlR.ShowLaser = true;
			
			while (  laserControlL.LaserState != LaserWheelControl.LaserStates.Ready ||  laserControlR.LaserState != LaserWheelControl.LaserStates.Ready )
			{
				yield return null;
			}
			// After a refill the counter shows the full count, which is 5, or 10 in multiplayer.
			joypadControl.FireGadgetLoad ( lasers, GadgetButtonControl.TankType.Couter , shootAvailable.ToString () );
		}
	}

	private IEnumerator LoadLasers ()
	{
		// The doors open while any loaded fire gadget is removed, with a check every 0.1 s.
		gadgets.doorsControl.OpenDoors = true;

		while ( gadgets.GetFireGadget() != null ) 
		{
			gadgets.GetFireGadget().Remove();
			yield return new WaitForSeconds (0.1f);
		}
		
		// Slots are reserved and stored is set before the guns exist, so a second pickup during
		// loading takes the refill branch.
		gadgetsInventory.SlotsAvailable -= lasers.Slots;
		lasers.stored = true;

		while ( gadgets.doorsControl.DoorState != WheelDoorsControl.DoorStates.Opened ) 
		{
			yield return null;
		}
		
		GameObject myLaserL = Instantiate ( laserPrefab ) as GameObject;
		myLaserL.transform.SetParent ( gadgets.doorsControl.gameObject.transform.parent, false );
		laserControlL = myLaserL.GetComponent<LaserWheelControl>();
		// The left gun is set up with SetLaser(true), and 0.1 s later the right gun with
		// SetLaser(false).
		laserControlL.SetLaser ( true );

		yield return new WaitForSeconds (0.1f);

		GameObject myLaserR = Instantiate ( laserPrefab ) as GameObject;
		myLaserR.transform.SetParent ( gadgets.doorsControl.gameObject.transform.parent, false );
		laserControlR = myLaserR.GetComponent<LaserWheelControl>();
		laserControlR.SetLaser ( false );
		
		// The button is loaded only once both guns report Ready.
		while ( laserControlR.LaserState != LaserWheelControl.LaserStates.Ready || laserControlL.LaserState != LaserWheelControl.LaserStates.Ready )
		{
			yield return null;
		}
		
		joypadControl.FireGadgetLoad ( lasers, GadgetButtonControl.TankType.Couter , shootAvailable.ToString () );
	}

	private IEnumerator LasersRemoved ()
	{
		// Other players are told first, before the local guns start retracting.
		if ( GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled )
		{
			GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("UnloadLasers", RPCMode.Others, new object[] {});
		}

		laserControlL.OutOfAmmons = true;
		laserControlL.ShowLaser = false;
		joypadControl.FireGadgetUnload();
		yield return new WaitForSeconds (0.1f);
		laserControlR.OutOfAmmons = true;
		laserControlR.ShowLaser = false;
		
		while (  laserControlL.LaserState != LaserWheelControl.LaserStates.Inside ||  laserControlR.LaserState != LaserWheelControl.LaserStates.Inside )
		{
			yield return null;
		}
		
		Destroy ( laserControlL.gameObject );
		Destroy ( laserControlR.gameObject );
		gadgetsInventory.SlotsAvailable += lasers.Slots;
		lasers.active = lasers.stored  = false;
		gadgets.doorsControl.OpenDoors = false;
		// This flag is cleared last, so a new removal cannot start while the guns are being torn
		// down.
		removingGadget = false;

	}

	public void GamePaused ()
	{
		// Each gun exists only after LoadLasers has spawned it, which is why both calls are
		// checked for null.
		if ( laserControlL != null )
		{
			laserControlL.GamePaused ();
		}
		if ( laserControlR != null )
		{
			laserControlR.GamePaused ();
		}
	}

	// Resumes game when user selects continue
	public void GameContinue ()
	{
		if ( laserControlL != null )
		{
			laserControlL.GameContinue ();
		}
		if ( laserControlR != null )
		{
			laserControlR.GameContinue ();
		}
	}
}
