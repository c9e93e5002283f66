/*
 * Scrolls the emissive texture horizontally at speed per second, moving the offset back by 1
 * whenever it passes plus or minus 1.
 */
using UnityEngine;

public class SlidingTexture : MonoBehaviour 
{
	public float speed = 1f;

	private float offsetX;

	void Update()
	{
		offsetX += Time.deltaTime*speed;
		
		if(offsetX > 1f)
			offsetX -= 1f;
		else if(offsetX < -1f)
			offsetX += 1f;
		
		renderer.material.SetTextureOffset("_Emissive",new Vector2(offsetX,0));
	}
}
