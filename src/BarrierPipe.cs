/*
 * Drives a fixed pipe with optional left and right beams whose colour and trigger effect follow
 * mode. realMode holds the effect actually used: Awake copies mode into it, and for RandomMode
 * OnEnable draws one of the three real modes each time the object is enabled. When blinking is
 * set, the beams toggle on and off and the trigger collider follows them, while the beam alpha
 * pulses every frame. Pausing through the notifications stops Update and OnTriggerStay, but not
 * OnTriggerEnter.
 */
using System;
using UnityEngine;

public class BarrierPipe : MonoBehaviour 
{
	public enum Mode{Push,SlowDown,ChargingBattery,RandomMode}
	
	public Mode mode = Mode.SlowDown;
	private Mode realMode = Mode.SlowDown;
	public bool blinking;
	public float blinkingSpeed = 1f;
	public GameObject leftBeam, rightBeam, energyImpactPrefab;
	private float timerBlink = 1f;
	
	private bool gamePaused;
	
	private Wheel wheelScript;
	private BatteryControl batteryControl;
	private HealthControl healthControl;
	
	private Color colorBeam;
	private BoxCollider myTriggerCollider;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue"); 
		NotificationCentre.AddObserver(this, "GamePaused"); 	
		
		wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
		batteryControl = wheelScript.GetComponent<BatteryControl>();
		healthControl = wheelScript.GetComponent<HealthControl>();
		
		realMode = mode;
		// RandomMode has no case here, so until OnEnable runs the pipe keeps its material colours
		// and colorBeam keeps its default value.
		switch(realMode)
		{
			case Mode.Push:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
				if(leftBeam)
					leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
				if(rightBeam)
					rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
				colorBeam = GlobalVariables.Push;
				break;
			case Mode.ChargingBattery:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
				if(leftBeam)
					leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
				if(rightBeam)
					rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
				colorBeam = GlobalVariables.ChargingBattery;
				break;
			case Mode.SlowDown:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
				if(leftBeam)
					leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
				if(rightBeam)
					rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
				colorBeam = GlobalVariables.LimitSpeed;
				break;
		}
		
		myTriggerCollider = gameObject.GetComponent<BoxCollider>();
		// With only one beam, the trigger box is shifted to that side. A centre x of -5.2 with
		// width 9.5 covers x from -9.95 to -0.45.
		if(leftBeam && !rightBeam)
		{
			myTriggerCollider.center = new Vector3(-5.2f,0,0);
			myTriggerCollider.size = new Vector3(9.5f,4.5f,0.6f);
		}
		else if(rightBeam & !leftBeam)
		{
			myTriggerCollider.center = new Vector3(5.2f,0,0);
			myTriggerCollider.size = new Vector3(9.5f,4.5f,0.6f);
		}
	}
	
	void OnEnable()
	{
		if(mode == Mode.RandomMode)
		{
			// Range with integer bounds excludes 3, so the cases are 0, 1 and 2. Here case 1 is
			// ChargingBattery.
			switch(UnityEngine.Random.Range(0,3))
			{
				case 0:
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
					if(leftBeam)
						leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
					if(rightBeam)
						rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
					colorBeam = GlobalVariables.Push;
					realMode = Mode.Push;
					break;
				case 1:
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
					if(leftBeam)
						leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
					if(rightBeam)
						rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
					colorBeam = GlobalVariables.ChargingBattery;
					realMode = Mode.ChargingBattery;
					break;
				case 2:
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
					if(leftBeam)
						leftBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
					if(rightBeam)
						rightBeam.renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
					colorBeam = GlobalVariables.LimitSpeed;
					realMode = Mode.SlowDown;
					break;
			}
		}
	}
	
	void Update () 
	{
		if(gamePaused)
			return;
		
		if(blinking)
		{
			// timerBlink drops from 1 by blinkingSpeed per second, so the beams toggle every
			// 1/blinkingSpeed seconds, for example every 0.5 s at speed 2.
			timerBlink -= Time.deltaTime*blinkingSpeed;
			if(timerBlink <= 0)
			{
				if(leftBeam)
				{
					leftBeam.SetActive(!leftBeam.activeSelf);
					myTriggerCollider.enabled = leftBeam.activeSelf;
				}
				if(rightBeam)
				{
					rightBeam.SetActive(!rightBeam.activeSelf);
					// With both beams set, this second assignment wins, so the collider follows
					// rightBeam.
					myTriggerCollider.enabled = rightBeam.activeSelf;
				}
				timerBlink = 1f;
			}
		}
		
		// Alpha climbs 2.5 per second and is dropped back to 0.8 once it is above 1, giving a
		// saw-tooth pulse of roughly 0.08 s per cycle.
		if(colorBeam.a >1)
			colorBeam.a = 0.8f;
		colorBeam.a += 2.5f*Time.deltaTime;
		if(leftBeam)
			leftBeam.renderer.material.SetColor("_EmissiveColor",colorBeam);
		if(rightBeam)
			rightBeam.renderer.material.SetColor("_EmissiveColor",colorBeam);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			switch(realMode)
			{
				case Mode.Push:
					// Push fires only on entry, along the player's own up axis times 1000. The
					// impact effect depends on GetShootForce returning true.
					if(wheelScript.GetShootForce(other.transform.up*1000f,10))
					{
						GameObject clone = Instantiate(energyImpactPrefab, other.transform.position, Quaternion.LookRotation(other.transform.up,-other.transform.forward)) as GameObject;
						clone.renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
					}
					break;		
				case Mode.SlowDown:
					wheelScript.limitSpeedFloor = 1f;
					break;
				case Mode.ChargingBattery:
					// Entry grants a one-off charge of 2 and repair of 1. OnTriggerStay then adds
					// 1.5 and 0.8 on every physics step the player stays inside.
					batteryControl.Charge(2f,true);
					healthControl.Repair(1f);
					break;
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{	
		if(gamePaused)
			return;
		
		if(other.CompareTag(TagNames.Player))
		{
			// Push has no case here, so staying inside a push beam has no further effect.
			switch(realMode)
			{
				case Mode.SlowDown:
					wheelScript.limitSpeedFloor = 1f;
					break;
				case Mode.ChargingBattery:
					batteryControl.Charge(1.5f,true);
					healthControl.Repair(0.8f);
					break;
			}
		}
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
