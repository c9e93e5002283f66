/*
 * Fires beam prefabs sideways from this object at shootSpeed shots per second, choosing the prefab
 * from realMode. Awake copies mode into realMode and colours the object, and for RandomMode
 * OnEnable draws a mode each time the object is enabled. Shots can be limited to times when the
 * object is rendered, when a player is inside its trigger, or both. In multiplayer it ignores
 * pause notifications, and a charging shooter is destroyed by the game-end event instead; in
 * single player it follows GamePaused and GameContinue.
 */
using System;
using UnityEngine;

public class BarrierShot : MonoBehaviour 
{
	public enum Mode{Push,SlowDown,ChargingBattery,RandomMode}
	
	public Mode mode = Mode.SlowDown;
	private Mode realMode = Mode.SlowDown;

	[Tooltip("Shots per seconds")]
	public float shootSpeed = 1f;
	[Tooltip("Shoot only if it's rendered")]
	public bool shootWhenVisible;
	
	public bool shootOnTrigger;
	
	public bool shotLeftSide = true;
	public bool shotRightSide = true;
	
	public GameObject pushBeamPrefab,slowDownBeamPrefab,chargingBatteryBeamPrefab;
	
	
	private float nextShot = 1f;
	
	private bool gamePaused;
	
	private bool _isVisible = false;
	private bool _onTrigger;

	void Awake()
	{
		// Only ChargingBattery subscribes here, yet OnDestroy unsubscribes for every mode.
		// Removing a handler that was never added leaves the event unchanged.
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
		{
			if(mode == Mode.ChargingBattery)
				GlobalVariables.NetworkManager.multiplayerGadgets.GameEndEvents += GameEnd;
		}
		else
		{
			NotificationCentre.AddObserver(this, "GameContinue"); 
			NotificationCentre.AddObserver(this, "GamePaused"); 	
		}
		
		realMode = mode;
		switch(realMode)
		{
			case Mode.Push:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
				break;
			case Mode.ChargingBattery:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
				break;
			case Mode.SlowDown:
				renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
				break;
		}
	}
	
	void OnBecameVisible()
	{
		_isVisible = true;
	}
	
	void OnBecameInvisible()
	{
		_isVisible = false;
	}
	
	void OnEnable()
	{
		if(mode == Mode.RandomMode)
		{
			switch(UnityEngine.Random.Range(0,3))
			{
				case 0:
					realMode = Mode.Push;
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.Push);
					break;
				case 1:
					realMode = Mode.SlowDown;
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.LimitSpeed);
					break;
				case 2:
					realMode = Mode.ChargingBattery;
					renderer.material.SetColor("_EmissiveColor",GlobalVariables.ChargingBattery);
					break;
			}
		}
	}
	
	void Update () 
	{
		if(gamePaused)
			return;
		
		// nextShot counts down from 1, so shots come every 1/shootSpeed seconds, for example every
		// 0.5 s at a speed of 2.
		nextShot -= Time.deltaTime*shootSpeed;
		if(nextShot <= 0)
			Shoot();
	}
	
	void Shoot()
	{
		// The timer is reset before the gating check, so a skipped shot still uses up its whole
		// cycle.
		nextShot = 1f;
		if((shootWhenVisible && !_isVisible)||(shootOnTrigger && !_onTrigger))
			return;
		
		// Push is the fallback for any mode without a case below.
		GameObject beamPrefab = pushBeamPrefab;
		switch(realMode)
		{
			case Mode.ChargingBattery:
				beamPrefab = chargingBatteryBeamPrefab;
				break;
			case Mode.SlowDown:
				beamPrefab = slowDownBeamPrefab;
				break;
		}
		
		if(shotRightSide)
		{
			// Both beams spawn at this object's centre, pointing along its right and left axes.
			// Each starts at a z scale of 0.1 and is parented to this object's parent, not to the
			// shooter.
			GameObject clone = Instantiate(beamPrefab, transform.position, Quaternion.LookRotation(transform.right,transform.up)) as GameObject;
			clone.transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,0.1f);
			clone.transform.SetParent(transform.parent);

		}
		
		if(shotLeftSide)
		{
			GameObject clone = Instantiate(beamPrefab, transform.position, Quaternion.LookRotation(-transform.right,transform.up)) as GameObject;
			clone.transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,0.1f);
			clone.transform.SetParent(transform.parent);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The local player always arms the trigger gate, while another player arms it only while
		// this object is visible. Either of them leaving clears the gate, even if someone else is
		// still inside.
		if(other.CompareTag(TagNames.Player) || (other.CompareTag(TagNames.OtherPlayer) && _isVisible))
			_onTrigger = true;
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.Player) || other.CompareTag(TagNames.OtherPlayer))
			_onTrigger = false;
	}
	
	void GameEnd()
	{
		gamePaused = true;
		Destroy(gameObject);
	}
	
	void OnDestroy()
	{
		if(GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
			GlobalVariables.NetworkManager.multiplayerGadgets.GameEndEvents -= GameEnd;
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
