/*
 * Moves a spawned beam forward at 40 units per second, stretches it in and then fades it out, and
 * applies one effect to the player on contact according to mode. The emissive colour is chosen
 * once in Awake from mode, so changing mode later does not recolour the beam. Pausing only stops
 * Update, so OnTriggerEnter still runs while paused.
 */
using UnityEngine;

public class BarrierBeam : MonoBehaviour 
{
	public enum Mode{Push,SlowDown,ChargingBattery}

	public Mode mode = Mode.SlowDown;
	public GameObject energyImpact;

	private float startPosition;
	private bool gamePaused;

	private Color colorBeam;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		switch(mode)
		{
			case Mode.Push:
				colorBeam = GlobalVariables.Push;
				break;
			case Mode.ChargingBattery:
				colorBeam = GlobalVariables.ChargingBattery;
				break;
			case Mode.SlowDown:
				colorBeam = GlobalVariables.LimitSpeed;
				break;
		}
		
		renderer.material.SetColor("_EmissiveColor",colorBeam);
	}

	void Update () 
	{
		if(gamePaused)
			return;
		
		// startPosition counts the distance travelled, not a position. At 40 units per second the
		// clamp below reaches full length 1 after 4 units, and 2 units gives a length of 0.5.
		transform.position += transform.forward*40*Time.deltaTime;
		startPosition += 40*Time.deltaTime;
		
		transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,Mathf.Clamp(startPosition*0.25f,0.1f,1f));
			
		// Past 20 units the beam stops colliding and loses 0.05 alpha per frame, whatever the
		// frame time, so an alpha that starts at 1 is gone in 20 frames.
		if(startPosition > 20)
		{
			collider.enabled = false;
			colorBeam.a -= 0.05f;
			renderer.material.SetColor("_EmissiveColor",colorBeam);
			if(colorBeam.a <= 0)
				Destroy(gameObject);
		}	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			Wheel scriptWheel = other.GetComponent<Wheel>();
			if(mode == Mode.Push)
			{
				// Pushes along the line from the beam centre to the player, scaled by 1000. The
				// impact effect appears only when GetShootForce returns true.
				if(scriptWheel.GetShootForce((other.transform.position - transform.position)*1000f,5))
				{
					GameObject clone = Instantiate(energyImpact, other.transform.position, Quaternion.LookRotation(transform.forward, -transform.right)) as GameObject;
					clone.renderer.material.SetColor("_EmissiveColor",colorBeam);
				}
			}		
			else if(mode == Mode.SlowDown)
				scriptWheel.limitSpeedFloor = 1f;
			else if(mode == Mode.ChargingBattery)
			{
				scriptWheel.GetComponent<BatteryControl>().Charge(16f,true);
				scriptWheel.GetComponent<HealthControl>().Repair(20f);
			}
		}
	}
	
	void OnDisable()
	{
		// Disabling the beam removes it for good instead of leaving an inactive copy.
		Destroy(gameObject);	
	}
	
	public void GamePaused()
	{
		gamePaused = true;	
	}
	
	public void GameContinue()
	{
		gamePaused = false;
	}
}
