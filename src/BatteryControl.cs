/*
 * Tracks a battery level from 0 to 100 that other components lower with Discharge and DrownBattery
 * and raise with Charge, each ignored while paused. Every change goes through SetLevelBattery,
 * which updates the UI fill and, when the level first reaches zero, starts the BatteryDead
 * coroutine. Each call shows the drowning or charging indicator for 0.2 seconds, and Update hides
 * it again, so a caller that keeps calling keeps it lit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BatteryControl : MonoBehaviour 
{
	public Image batteryLevelUI;
	
	public Wheel wheelControl;

    public GameController gameController;
	
	private bool gamePause;
	
	public GameObject batteryCharging;
	
	private float drowningTimer;
	private float chargingTimer;

    public GameObject batteryDrowning;

    public float Level { get { return level; } }

    public bool IsDead { get { return level <= 0f; } }

    private bool dying;

    /// <summary>
    /// Starts full; Discharge, DrownBattery and Charge clamp it into 0..100.
    /// </summary>
    private float level = 100f;

	public void Discharge(float percentuage)
	{
		if(gamePause)
		{
			return;
		}

        SetLevelBattery(Mathf.Max(level - percentuage,0f));
	}
	
	public void DrownBattery(float percentuage)
	{
		if(gamePause)
		{
			return;
		}

        SetLevelBattery(Mathf.Max(level - percentuage,0f));
      

        // An empty battery hides the drowning indicator instead of showing it.
        if (level == 0f)
        {
            batteryDrowning.SetActive(false);
            drowningTimer = 0f;
            return;
        }

        batteryDrowning.SetActive(true);
        drowningTimer = 0.2f;
	}

    /// <summary>
    /// Waits until the wheel has stood still (RealForwardVelocity exactly 0) for 0.8 seconds of
    /// unpaused time, and any movement restarts the wait. If the level rises above zero meanwhile,
    /// it clears dying and ends without changing state; otherwise it switches the game state to
    /// Dashboard.
    /// </summary>
    private IEnumerator BatteryDead()
    {
        float timer = 0.8f;

        while (timer > 0f)
        {
            if (!gameController.GamePaused)
                timer -= Time.deltaTime;
            
            if (wheelControl.RealForwardVelocity != 0f)
                timer = 0.8f;
            
            yield return new WaitForEndOfFrame();

            if (level > 0f)
            {
                dying = false;
                timer = 0f;
            }
		}

        if(level == 0f)
            gameController.SetGameState(GlobalVariables.GameStates.Dashboard);
	}

    public void Charge(float percentuage, bool showCharging)
	{
		if(gamePause)
		{
			return;
		}
		
        SetLevelBattery(Mathf.Min(level + percentuage, 100f));

		// The indicator is shown only below 99, so it switches off as the battery gets close to
		// full.
		if(showCharging && level < 99f)
		{
			chargingTimer = 0.2f;
			batteryCharging.SetActive(true);
		}
		else
		{
			chargingTimer = 0f;
			batteryCharging.SetActive(false);
		}
	}
	
	void Update ()
	{
		if(gamePause)
		{
			return;
		}
		
		if(batteryDrowning.activeSelf)
		{
			drowningTimer -= Time.deltaTime;
			
			if(drowningTimer <= 0f)
			{
				batteryDrowning.SetActive(false);
			}
		}
		
		if(batteryCharging.activeSelf)
		{
			chargingTimer -= Time.deltaTime;
			
			if(chargingTimer <= 0f)
			{
				batteryCharging.SetActive(false);
			}
		}
	}

    private void SetLevelBattery(float value)
    {
        level = value;

        // Full battery maps to a fill of 0.75, not 1; for example a level of 40 gives 40 * 0.0075
        // = 0.3.
        batteryLevelUI.fillAmount = value * 0.0075f;

        // The dying flag makes a drop to zero start only one coroutine; only BatteryDead clears
        // it, when the level rises again.
        if(level == 0f && !dying)
        {
            dying = true;
            StopCoroutine("BatteryDead");
            StartCoroutine("BatteryDead");
        }
    }
	
////////////////NOTIFICATIONS////////////////////////////
	
	public void GamePaused()
	{
		gamePause = true;
	}
	
	public void GameContinue()
	{
		gamePause = false;
	}
}
