/*
 * Applies emissiveColor to the first material's _EmissiveColor once, in Awake.
 */
using UnityEngine;

public class ColorEmissiveControl : MonoBehaviour 
{
	public Color emissiveColor = Color.white;

	void Awake () 
	{
		renderer.materials[0].SetColor("_EmissiveColor",emissiveColor);
	}
}
