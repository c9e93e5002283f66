/*
 * Lights the floor piece it is given. Each SetFloorLight call resets the previous floor to plain
 * street material, randomly turns on the left and/or right light, puts their materials into
 * matching slots, and starts a short blink. lastFloorRenderer is shared by SetFloorLight, the
 * blink coroutine and the teleport handler. The first call only arms the generator.
 */
using UnityEngine;
using System.Collections;

public class LightFloorsGenerator : MonoBehaviour 
{
	public FloorLightControl floorLightLeft;
	public FloorLightControl floorLightRight;
	
	public Material streetDiffuse;
	private Renderer lastFloorRenderer;
	private Material[] diffuseStreetMaterials;
	private bool started;
	private int counter;
	
	void Awake()
	{
		// The subscription is removed in OnDestroy, so a destroyed generator is not called on
		// teleport.
		EventManager.TeleportedEvents += Teleporting;
		// This is five slots of the plain street material. Assigning it resets a floor, which
		// leaves that floor with five street materials.
		diffuseStreetMaterials = new Material[5];
		diffuseStreetMaterials[0] = diffuseStreetMaterials[1] = diffuseStreetMaterials[2] = diffuseStreetMaterials[3] = diffuseStreetMaterials[4] = streetDiffuse;
	}

	void OnDestroy()
	{
		EventManager.TeleportedEvents -= Teleporting;
	}

	public void SetFloorLight(Transform pointPos, Renderer floorRenderer, bool upSide, bool _is500)
	{
		// The first call after creation lights nothing.
		if(!started)
		{
			started = true;
			return;
		}
		// The counter is passed to EnableRandomFloor. It counts the calls after the first, so the
		// second call passes 1.
		counter ++;
		bool anySideLit = false;

		if(lastFloorRenderer != null)
		{
			// The old blink is stopped before lastFloorRenderer moves to the new floor. Otherwise
			// it would write the old floor's materials onto the new one.
			StopCoroutine("BlinkingLight");
			lastFloorRenderer.materials = diffuseStreetMaterials;
		}
		lastFloorRenderer = floorRenderer;
		 
		
		
		// Unity's materials getter returns an array that is edited here and then assigned back.
		Material[] myMaterialArray = floorRenderer.materials;
	
	
		// The integer Range excludes its maximum, so it yields 0 or 1. Each side is lit
		// independently about half the time, and neither is lit about a quarter of the time.
		if(Random.Range (0,2) == 1)
		{
			anySideLit = true;
			floorLightLeft.gameObject.SetActive(true);
			floorLightLeft.transform.position = pointPos.position; 
			floorLightLeft.transform.rotation = pointPos.rotation; 

			// upSide chooses slots 1 and 2 or slots 3 and 4. Slot 0 is never changed.
			if(upSide)
			{
				myMaterialArray[1] = floorLightLeft.EnableRandomFloor(_is500, counter);
			}
			else 
				myMaterialArray[3] = floorLightLeft.EnableRandomFloor(_is500, counter);
		}
		else
		{
			if(upSide)
				myMaterialArray[1] = streetDiffuse;
			else 
				myMaterialArray[3] = streetDiffuse;
			
			floorLightLeft.gameObject.SetActive(false);
		}
		
		if(Random.Range (0,2) == 1)
		{
			anySideLit = true;
			floorLightRight.gameObject.SetActive(true);
			floorLightRight.transform.position = pointPos.position; 
			floorLightRight.transform.rotation = pointPos.rotation; 

			if(upSide)
				myMaterialArray[2] =  floorLightRight.EnableRandomFloor(_is500, counter);
			else 
				myMaterialArray[4] =  floorLightRight.EnableRandomFloor(_is500, counter);
		}
		else
		{
			if(upSide)
				myMaterialArray[2] = streetDiffuse;
			else
				myMaterialArray[4] = streetDiffuse;
			
			floorLightRight.gameObject.SetActive(false);
		}
		
		// With neither side lit, the floor keeps whatever materials it had.
		if (anySideLit)
		{
			floorRenderer.materials = myMaterialArray;
			StartCoroutine ("BlinkingLight", myMaterialArray); 
		}
	}


	/// <summary>
	/// Timeline: off at 0.2 s, on at 0.3 s, off at 0.6 s, and on at 0.7 s, so the floor ends lit.
	/// </summary>
	IEnumerator BlinkingLight(Material[] myMaterialArray) 
	{
		yield return new WaitForSeconds(0.2f);
		lastFloorRenderer.materials = diffuseStreetMaterials;
		
		yield return new WaitForSeconds(0.1f);
		lastFloorRenderer.materials = myMaterialArray;
		
		yield return new WaitForSeconds(0.3f);
		lastFloorRenderer.materials = diffuseStreetMaterials;
		
		yield return new WaitForSeconds(0.1f);
		lastFloorRenderer.materials = myMaterialArray;
	}

	/// <summary>
	/// After a teleport, both lights are hidden and the last lit floor goes back to street
	/// material.
	/// </summary>
	void Teleporting()
	{
		if(lastFloorRenderer != null)
			lastFloorRenderer.materials = diffuseStreetMaterials;
		
		floorLightRight.gameObject.SetActive(false);
		floorLightLeft.gameObject.SetActive(false);
	}

}
