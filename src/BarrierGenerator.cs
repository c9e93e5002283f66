/*
 * Builds a glass barrier that fades in only for players at experience level 3 or below. Above that
 * level the base becomes solid and loses its emissive texture, and the glass and this trigger are
 * destroyed, so the trigger callbacks never fire. Otherwise the glass starts inactive at alpha 0
 * and eases toward 1 while the player stays in the trigger. On exit the HideGlass coroutine eases
 * it back down, and re-entering stops that coroutine by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrierGenerator : MonoBehaviour 
{
	public GameObject barrierGlass;
	public GameObject barrierBase;
	
	private GameController gameController;
	
	private Color alphaChangeColor;
	
	void Start () 
	{
		gameController = GameObject.FindWithTag(TagNames.GameController).GetComponent<GameController>();
		if(gameController.PlayerExpLevel > 3)
		{
			barrierBase.collider.enabled = true;
			barrierBase.renderer.materials[0].SetTexture("_Emissive", null);
			DestroyImmediate(barrierGlass,true);
			Destroy(collider);
		}
		else
		{
			barrierGlass.SetActive(false);
			alphaChangeColor = barrierGlass.renderer.material.GetColor("_EmissiveColor");
			alphaChangeColor.a = 0;
			barrierGlass.renderer.material.SetColor("_EmissiveColor",alphaChangeColor);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{	
		if(other.CompareTag(TagNames.Player))
			StopCoroutine("HideGlass");
	}
	
	void OnTriggerStay(Collider other)
	{	
		if(other.CompareTag(TagNames.Player))
		{
			if(!barrierGlass.activeSelf)
				barrierGlass.SetActive(true);
			
			// A Lerp by 5 times the frame time closes a fixed share of the gap each frame. At 0.02
			// s per frame the alpha goes 0, 0.1, 0.19.
			alphaChangeColor.a = Mathf.Lerp(alphaChangeColor.a, 1f, Time.deltaTime*5f);
			barrierGlass.renderer.material.SetColor("_EmissiveColor",alphaChangeColor);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
			StartCoroutine("HideGlass");
	}
	
	IEnumerator HideGlass()
	{
		while(barrierGlass.activeSelf)
		{
			alphaChangeColor.a = Mathf.Lerp(alphaChangeColor.a, 0f, Time.deltaTime*5f);
			barrierGlass.renderer.material.SetColor("_EmissiveColor",alphaChangeColor);
			// Lerp alone never reaches 0, so the glass is switched off below 0.05, which also ends
			// the loop.
			if(alphaChangeColor.a < 0.05f)
				barrierGlass.SetActive(false);
			yield return null;	
		}
	}
	
	
}
