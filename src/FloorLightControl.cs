/*
 * Turns a road segment into one of several effect floors and applies its effect to the player
 * while the player is inside the trigger. EnableRandomFloor picks a type, sizes the box collider
 * to the segment length and tints a per-instance copy of the emissive material, which it returns.
 * OnTriggerStay reapplies the effect every physics step. OnTriggerExit resets the Wheel fields set
 * by the speed, ice, boost and invert floors, while the battery floors leave nothing to reset.
 */
using UnityEngine;

public class FloorLightControl : MonoBehaviour {

	public Material streetEmissive;
	
	private Renderer startFloor;
	private Renderer midFloor;
	private Renderer endFloor;
	
	/// <summary>
	/// Not serialized, so it stays None until EnableRandomFloor sets it, and a None floor has no
	/// effect.
	/// </summary>
	[System.NonSerialized]
	public FloorType flooType = FloorType.None;
	
	private Material myStreetEmissive;
	
	public bool rightSide = false;
	
	private Wheel wheelControl;
	
	private BatteryControl batteryControl;
	
	private HealthControl healthControl;
	
	private BoxCollider myBoxCollider;

	public enum FloorType
	{
		None,
		ChargingBattery,
		DrowningBattery,
		LimitSpeed,
		IcyFloor,
		BoostFloor,
		InvertFloor
	}
	
	void Awake()
	{
		wheelControl = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
		batteryControl = wheelControl.gameObject.GetComponent<BatteryControl>();
		healthControl = wheelControl.gameObject.GetComponent<HealthControl>();
		
		myBoxCollider = gameObject.GetComponent<BoxCollider>();
		
		if(rightSide)
		{
			// Mirrors the segment along X for right-side floors.
			transform.localScale = new Vector3(-1f,1f,1f);
		}
		
		// A private copy, so tinting this floor does not recolor others that share the asset.
		myStreetEmissive = Instantiate(streetEmissive) as Material;
	}
	
	public Material EnableRandomFloor(bool _is500, int counter)
	{
		// More types unlock as counter grows: the exclusive upper bound is 2 + floor(counter/8),
		// capped at 6. Counter 0 allows only 0..1 (charging or limit speed), counter 20 gives 4
		// and allows 0..3, and counter 32 or more allows all six.
		int random = 2 + Mathf.FloorToInt(counter * 0.125f);
		
		random = random > 6 ? 6 : random;
		
		random = Random.Range(0,random);
		
		if(_is500)
		{
			// Centering the box at half its length makes it span local z 0..500 here, and 0..250
			// in the branch below.
			myBoxCollider.center = new Vector3(myBoxCollider.center.x,myBoxCollider.center.y,250f);
			myBoxCollider.size = new Vector3(myBoxCollider.size.x,myBoxCollider.size.y,500f);
		}
		else
		{
			myBoxCollider.center = new Vector3(myBoxCollider.center.x,myBoxCollider.center.y,125f);
			myBoxCollider.size = new Vector3(myBoxCollider.size.x,myBoxCollider.size.y,250f);
		}
		
		switch(random)
		{
		case 0:
			flooType = FloorType.ChargingBattery;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
			break;
		case 1:
			flooType = FloorType.LimitSpeed;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
			break;
		case 2:
			flooType = FloorType.BoostFloor;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.BoostFloor);
			break;
		case 3:
			flooType = FloorType.IcyFloor;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.IceFloor);
			break;
		case 4:
			flooType = FloorType.DrowningBattery;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.DrowningBattery);
			break;
		case 5:
			flooType = FloorType.InvertFloor;
			myStreetEmissive.SetColor("_EmissiveColor",GlobalVariables.InvertFloor);
			break;
		}					
		
		return myStreetEmissive;
	}
	
	void OnTriggerStay (Collider other) 
	{	
		if (other.CompareTag(TagNames.Player))
		{
			switch(flooType)
			{
			case FloorType.ChargingBattery:
				// This runs every physics step the player stays, so charge and repair add up over
				// time.
				batteryControl.Charge(0.4f,true);
				healthControl.Repair(0.2f);
				break;
			case(FloorType.DrowningBattery):
				batteryControl.DrownBattery(0.1f);
				healthControl.GetDamage(0.1f);
				break;
			case(FloorType.LimitSpeed):
				wheelControl.limitSpeedFloor = 0.3f;
				break;
			case(FloorType.IcyFloor):
				wheelControl.icyFloor = 0.4f;
				wheelControl.stopSquealing = 0.4f;
				break;
			case(FloorType.BoostFloor):
				wheelControl.boostFloor = 0.4f;
				break;
			case(FloorType.InvertFloor):
				wheelControl.invertFloor = 0.3f;
				break;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			switch(flooType)
			{
			case(FloorType.LimitSpeed):
				wheelControl.limitSpeedFloor = 0f;
				break;
			case(FloorType.IcyFloor):
				wheelControl.icyFloor = 0f;
				wheelControl.stopSquealing = 0f;
				break;
			case(FloorType.BoostFloor):
				wheelControl.boostFloor = 0f;
				break;
			case(FloorType.InvertFloor):
				wheelControl.invertFloor = 0f;
				break;
			}
		}
	}
	
}
