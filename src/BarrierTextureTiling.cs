/*
 * Sets the emissive and diffuse tiling of the first material from the object's z scale on the
 * chosen axis, then removes itself. A z scale of 8 with axis Y gives a tiling of (1, 8).
 */
using UnityEngine;

public class BarrierTextureTiling : MonoBehaviour
{
	public enum TilingAxe{X,Y}
	
	public TilingAxe tilingAxe = TilingAxe.Y;
	
	void Awake()
	{
		if(tilingAxe == TilingAxe.Y)
		{
			renderer.materials[0].SetTextureScale("_Emissive",new Vector2(1,transform.localScale.z));
			renderer.materials[0].SetTextureScale("_Diffuse",new Vector2(1,transform.localScale.z));
		}
		else
		{
			renderer.materials[0].SetTextureScale("_Emissive",new Vector2(transform.localScale.z,1));
			renderer.materials[0].SetTextureScale("_Diffuse",new Vector2(transform.localScale.z,1));
		}
		Destroy(this);
	}
}
