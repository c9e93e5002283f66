/*
 * Handles a teleport gadget in one of two modes, chosen by portalManual. The manual portal goes
 * into the joypad's manual gadget button with a counter of uses, and it returns its slots when the
 * last use is spent or when it is removed. The automatic portal takes its slots at once, shows an
 * inventory icon and is used up in a single teleport. Both kinds end in
 * TeleportWheel.TeleportGadget, which gets true for manual and false for automatic.
 */
using UnityEngine;
using System.Collections;

public class PortalGadget : MonoBehaviour 
{
	public bool portalManual;
	public JoypadControl joypadControl;
	private Gadgets gadgets;
	private GadgetsList gadgetsInventory;
	private Gadget portal;
	private TeleportWheel wheelTeleport;
	private Wheel wheelControl;
	private NotificationsControl notificationsControl;
	private int teleportManualCounter;

	// Start is called before scene loads
	void Awake ()
	{
		gadgetsInventory = GameObject.FindWithTag ( TagNames.GadgetsInventory ).GetComponent<GadgetsList>();	
		wheelTeleport = GameObject.FindWithTag ( TagNames.Player ).GetComponent<TeleportWheel>();
		wheelControl = GameObject.FindWithTag ( TagNames.Player ).GetComponent<Wheel>();
		notificationsControl = GameObject.FindWithTag ( TagNames.Notifications ).GetComponent<NotificationsControl>();
		gadgets = GetComponent<Gadgets>();
	}
	
	// Use this for initialization
	void Start () 
	{
		if ( portalManual )
		{
			portal = gameObject.GetComponent<Gadgets>().portalM;
		}
		else
		{
			portal = gameObject.GetComponent<Gadgets>().portalA;
		}
		portal.Collected = CollectedPortal;
		portal.Activate = ActivePortal;

		// Only the manual portal can be deactivated or removed, so only it gets those handlers.
		if ( portalManual )
		{
			portal.Deactivate = DeactivePortal;
			portal.Remove = RemovePortal;
		}
	}
	
	// Portal has been collected
	public void CollectedPortal ()
	{
		if ( audio.volume > 0 ) audio.Play ();

		// A stored manual portal gains one use per pickup, while a stored automatic portal ignores
		// the pickup.
		if ( portal.stored ) 
		{			
			if ( portalManual )
			{
				teleportManualCounter++;
				joypadControl.manualGadgetButton.CounterValue = teleportManualCounter.ToString ();
			}
		}
		else if ( ( portalManual ? gadgetsInventory.SlotsAvailable + gadgets.GetManualGadgetSlots() : gadgetsInventory.SlotsAvailable ) >= portal.Slots )
		{
			// For the manual portal, the slots of the loaded manual gadget count as free, because
			// LoadManualPortal removes that gadget first.
			if ( portalManual )
			{
				teleportManualCounter = 1;
				StartCoroutine ( LoadManualPortal () );
			}
			else
			{
				portal.stored = true;
				// ShowGadgetIcon also subtracts the portal's slots.
				gadgetsInventory.ShowGadgetIcon ( portal );
	
			}

		}
		else
		{
			notificationsControl.ShowNotification("No Slots available for the gadget!", false, false );
		}
	}

	public void ActivePortal ()
	{
		if ( portalManual )
		{
			if ( portal.active || wheelControl.IsTeleportedElsewhere ) return;
			
			portal.active = true;
			teleportManualCounter--;
			
			// With 2 uses left, one press leaves 1 on the counter. The next press reaches 0, which
			// unloads the gadget and clears active at once.
			if ( teleportManualCounter > 0 )
			{
				joypadControl.manualGadgetButton.CounterValue = teleportManualCounter.ToString ();
			}
			else
			{
				joypadControl.ManualGadgetUnload();
				gadgetsInventory.SlotsAvailable += portal.Slots;
				portal.active  = portal.stored = false;
			}
			
			wheelTeleport.TeleportGadget ( true );
		}
		else
		{
			// HideGadgetIcon gives the portal's slots back.
			gadgetsInventory.HideGadgetIcon ( portal );
			portal.stored = false;
			wheelTeleport.TeleportGadget ( false );
		}
	}
	
	public void DeactivePortal ()
	{
		portal.active = false;
	}
	
	public void RemovePortal ()
	{
		if ( portal.stored && portalManual ) 
		{	
			gadgetsInventory.SlotsAvailable += portal.Slots;
			portal.active = portal.stored = false;
			
			joypadControl.ManualGadgetUnload();
		}
	}
	
	private IEnumerator LoadManualPortal ()
	{
		while ( gadgets.GetManualGadget() != null ) 
		{
			gadgets.GetManualGadget().Remove();
			yield return new WaitForSeconds (0.1f);
		}

		gadgetsInventory.SlotsAvailable -= portal.Slots;
		portal.stored = true;
		
		joypadControl.ManualGadgetLoad ( portal, GadgetButtonControl.TankType.Couter, "1" );
	}
}
