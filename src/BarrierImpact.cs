/*
 * Grows an impact effect from scale 0.1 by 0.2 per physics step for about 0.27 seconds, then
 * destroys it.
 */
using UnityEngine;

public class BarrierImpact : MonoBehaviour 
{
	private float size = 0.1f;
	private float timer = 0.3f-0.03f;
	
	void Awake()
	{
		transform.localScale = new Vector3(size,size,size);
	}
	
	void FixedUpdate()
	{
		if(timer > 0)
		{
			timer -= Time.deltaTime;
			size += .2f;
			transform.localScale = new Vector3(size,size,size);
		}
		else
			Destroy(gameObject);
	}
	
}
