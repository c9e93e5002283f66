/*
 * Tracks how many inventory slots are free and shows one icon per collected gadget, filling icons
 * from the first position in the order gadgets arrive. ShowGadgetIcon and HideGadgetIcon keep
 * gadgetsCollected, the free-slot count and the visible icons in step. Pause events hide the icons
 * and resume events show them again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GadgetsList : MonoBehaviour 
{
	public Text numberSlotsText;
	public Image[] gadgetIcons;
	public GameObject[] gadgetIconsBG;
	private int slotsAvailable = 8;
	private List<Sprite> gadgetsCollected = new List<Sprite>();
	
	// Subscribe to this events on awake
	void Awake () 
	{
		NotificationCentre.AddObserver ( this, "GameContinue");
		NotificationCentre.AddObserver ( this, "GamePaused");

		numberSlotsText.text = slotsAvailable.ToString ();
	}
	
	/// <summary>
	/// Every slot change goes through this setter so the on-screen count always matches; gadget
	/// scripts add and subtract slot costs here.
	/// </summary>
	public int SlotsAvailable 
	{
		get {return slotsAvailable;}
		set 
		{
			slotsAvailable = value;
			numberSlotsText.text = slotsAvailable.ToString ();
		}
	}
	
	public void ShowGadgetIcon ( Gadget gadgetToShow )
	{
		gadgetsCollected.Add ( gadgetToShow.Icon );
		SlotsAvailable -= gadgetToShow.Slots;
		gadgetIcons [ gadgetsCollected.Count -1 ].overrideSprite = gadgetToShow.Icon;
		gadgetIcons [ gadgetsCollected.Count -1 ].gameObject.SetActive( true  );
		gadgetIconsBG[ gadgetsCollected.Count - 1 ].SetActive( true  );
	}

	public void HideGadgetIcon ( Gadget gadgetToHide )
	{
		int x = gadgetsCollected.IndexOf ( gadgetToHide.Icon );
		gadgetsCollected.Remove ( gadgetToHide.Icon );

		// Moves later sprites down one place to close the gap: with [A, B, C] and B hidden, x is
		// 1, the list becomes [A, C], icon 1 takes C, and icon 2 is switched off below.
		for ( int i = x; i < gadgetsCollected.Count; i++)
		{
			gadgetIcons[i].overrideSprite = gadgetsCollected[i];
		}
		
		gadgetIcons [ gadgetsCollected.Count ].gameObject.SetActive( false  );
		gadgetIconsBG[ gadgetsCollected.Count ].SetActive( false  );

		SlotsAvailable += gadgetToHide.Slots;
	}
	
	public void GamePaused ()
	{
		for ( int i = 0; i < gadgetsCollected.Count; i++)
		{
			gadgetIconsBG[ i  ].SetActive( false  );
			gadgetIcons [ i ].gameObject.SetActive( false  );
		}
	}

	public void GameContinue ()
	{
		for ( int i = 0; i < gadgetsCollected.Count; i++)
		{
			gadgetIconsBG[ i  ].SetActive( true  );
			gadgetIcons [ i ].gameObject.SetActive( true  );
		}
	}
}
