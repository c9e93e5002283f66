/*
 * When the player enters this trigger, it asks the LightFloorsGenerator found by tag to light the
 * floor. It passes this transform, its parent's renderer, and its upside and 500-length flags.
 */
using UnityEngine;

public class RoadLightTrigger : MonoBehaviour {

	private LightFloorsGenerator lightFloorsGenerator;
	
	public bool upSideTrigger = true;
	
	public bool road500 = true;
	
	
	void Start()
	{
		lightFloorsGenerator = GameObject.FindWithTag(TagNames.LightFloorsGenerator).GetComponent<LightFloorsGenerator>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			lightFloorsGenerator.SetFloorLight(transform,transform.parent.gameObject.renderer,upSideTrigger,road500);
		}
	}
}
