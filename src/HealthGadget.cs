/*
 * Handles the health battery gadget. Start runs after every Awake, so the Gadgets component is
 * ready when CollectedHealth is bound as the gadget's Collected callback. Each pickup repairs the
 * player when damaged and reports the result through the notifications panel.
 */
using UnityEngine;

public class HealthGadget : MonoBehaviour 
{
	private Gadget health;
	private HealthControl healthControl;
	private NotificationsControl notificationsControl;

	// Start is called before scene loads
	void Awake ()
	{
		healthControl = GameObject.FindWithTag ( TagNames.Player ).GetComponent<HealthControl>();
		notificationsControl = GameObject.FindWithTag ( TagNames.Notifications ).GetComponent<NotificationsControl>();
	}

	// Use this for initialization
	void Start () 
	{
		health = gameObject.GetComponent<Gadgets>().health;	
		health.Collected = CollectedHealth;
	}

	// Health battery has been collected
	public void CollectedHealth ()
	{
		// Sound plays only when the audio source is audible, and any level below 100 counts as
		// damage.
		if ( audio.volume > 0 ) audio.Play ();
		
		if ( healthControl.Level < 100 )
		{
			healthControl.Repair ( 100 );
			notificationsControl.ShowNotification("Damages are fixed!", false, false );
		}
		else
		{
			notificationsControl.ShowNotification("No damages to fix.", false, false );	
		}
	}
}
