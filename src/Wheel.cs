using UnityEngine;

/// <summary>
/// The player's wheel, on the object tagged Player. It makes its own gravity along the normal of
/// the road under it, drives forward while speed is held, steers by direction, and counts down
/// the timers that floors, barriers and damage set. It waits for the first GameContinue, which
/// TracksController sends once the tracks are loaded.
/// </summary>
public class Wheel : MonoBehaviour
{
	public CameraControl cameraControl;
	public TrailControl trailControl;
	/// <summary>
	/// The child that shows the steering; the trail follows it.
	/// </summary>
	public Transform turnWheel;

	[System.NonSerialized]
	public bool speed;							//the pad is held
	[System.NonSerialized]
	public float direction;						//steering, -1 left to 1 right
	[System.NonSerialized]
	public float limitSpeedFloor, icyFloor, boostFloor, invertFloor;	//seconds left of each floor's effect
	[System.NonSerialized]
	public float stopSquealing, playSquealing, brakeSpeedTimer;			//seconds left
	[System.NonSerialized]
	public float timerOffRoad;					//seconds since the wheel left the road
	[System.NonSerialized]
	public bool dischargeAlwaysBattery;			//multiplayer: the battery drains even when not driving
	[System.NonSerialized]
	public bool teleporting;					//set by TeleportWheel: take the new exit's up as gravity
	[System.NonSerialized]
	public Quaternion targetRotation = Quaternion.identity;	//the rotation the wheel turns to

	private const float gravity = 30f;
	private const float acceleration = 25f;			//engine, per second
	private const float boostAcceleration = 5f;		//added by each boost past the speed limit
	private const float drag = 0.000625f;			//air: with 25 of acceleration the speed tops out at 200
	private const float coastDeceleration = 8f;
	private const float brakeDeceleration = 40f;
	private const float turnSpeed = 90f;			//degrees per second at full steering
	private const float groundReach = 1.5f;			//from the centre, about the radius and a half
	private const float offRoadSeconds = 3f;
	private const float limitedSpeed = 30f;			//on slow-down floors and after limiting shots
	private const float airSpeed = 40f;				//top speed flying with the jetpack
	private const float dischargePerSecond = 1.2f;	//percent of the battery

	private int limitSpeedLevel = 3;
	private float realForwardVelocity;
	private bool gamePaused = true;
	private Vector3 velocityPaused;
	private Vector3 gravityUp;
	private float forcedGravity;
	private float jetpackForce;
	private bool grounded;
	private bool wheelInvisible, teleportedElsewhere, runEnded;

	private BatteryControl batteryControl;
	private HealthControl healthControl;
	private Speedometer speedometer;
	private GameController gameController;
	private Gadgets gadgets;

	void Awake()
	{
		NotificationCentre.AddObserver(this, "GameContinue");
		NotificationCentre.AddObserver(this, "GamePaused");
		batteryControl = GetComponent<BatteryControl>();
		healthControl = GetComponent<HealthControl>();
		speedometer = GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
		gameController = GameObject.FindWithTag(TagNames.GameController).GetComponent<GameController>();
		gravityUp = transform.up;
		targetRotation = transform.rotation;
		// Still until the tracks are loaded.
		rigidbody.isKinematic = true;
	}

	void Start()
	{
		// The Gadget objects are made in Gadgets.Awake.
		gadgets = GameObject.FindWithTag(TagNames.Gadgets).GetComponent<Gadgets>();
	}

	/// <summary>
	/// The forward speed, exactly 0 once the wheel has stopped: BatteryControl and HealthControl
	/// wait for that to end the run.
	/// </summary>
	public float RealForwardVelocity
	{
		get { return realForwardVelocity; }
	}

	/// <summary>
	/// 3, 2 and 1 cap the speed; from 0 down there is no cap and each step further is a boost.
	/// </summary>
	public int LimitSpeedLevel
	{
		get { return limitSpeedLevel; }
	}

	public void IncreaseSpeedLimit()
	{
		limitSpeedLevel--;
	}

	/// <summary>
	/// Enemies do not see an invisible wheel.
	/// </summary>
	public bool WheelInvisible
	{
		get { return wheelInvisible; }
		set
		{
			wheelInvisible = value;
			if (turnWheel.renderer)
				turnWheel.renderer.enabled = !value;
			healthControl.EffectsActivated(!wheelInvisible && !teleportedElsewhere);
		}
	}

	/// <summary>
	/// True while a door or a lift is taking the wheel elsewhere: it does not drive meanwhile.
	/// </summary>
	public bool IsTeleportedElsewhere
	{
		get { return teleportedElsewhere; }
	}

	public void SetWheelTeleported(bool teleported)
	{
		teleportedElsewhere = teleported;
		healthControl.EffectsActivated(!wheelInvisible && !teleportedElsewhere);
	}

	/// <summary>
	/// A push from a shot or a barrier. A stored shield takes it instead; true when it hit.
	/// </summary>
	public bool GetShootForce(Vector3 force, float damage)
	{
		if (ShieldTakesTheHit())
			return false;
		rigidbody.AddForce(force, ForceMode.Force);
		healthControl.GetDamage(damage);
		return true;
	}

	/// <summary>
	/// A shot that limits the speed for some seconds, unless a stored shield takes it.
	/// </summary>
	public void GetShootLimitSpeed(float seconds, float damage)
	{
		if (ShieldTakesTheHit())
			return;
		limitSpeedFloor = Mathf.Max(limitSpeedFloor, seconds);
		healthControl.GetDamage(damage);
	}

	private bool ShieldTakesTheHit()
	{
		if (!gadgets.shield.stored)
			return false;
		gadgets.shield.Activate();
		return true;
	}

	/// <summary>
	/// The jetpack's lift, capped at 60; returns the lift applied.
	/// </summary>
	public float JetpackGadgetForce(float force)
	{
		jetpackForce = Mathf.Min(force, 60f);
		return jetpackForce;
	}

	/// <summary>
	/// Gravity goes along -up and the wheel turns to face forward.
	/// </summary>
	public void ChangeGravity(Vector3 forward, Vector3 up)
	{
		gravityUp = up;
		targetRotation = Quaternion.LookRotation(forward, up);
		transform.rotation = targetRotation;
	}

	/// <summary>
	/// As ChangeGravity, and for a moment the road under the wheel does not change it again.
	/// </summary>
	public void ForceGravityDirection(Vector3 forward, Vector3 up)
	{
		ChangeGravity(forward, up);
		forcedGravity = 0.1f;
	}

	void FixedUpdate()
	{
		if (gamePaused)
			return;

		float deltaTime = Time.deltaTime;
		limitSpeedFloor -= deltaTime;
		icyFloor -= deltaTime;
		boostFloor -= deltaTime;
		invertFloor -= deltaTime;
		stopSquealing -= deltaTime;
		playSquealing -= deltaTime;
		brakeSpeedTimer -= deltaTime;
		forcedGravity -= deltaTime;

		if (teleporting)
		{
			// TeleportWheel has turned the wheel to the exit already.
			teleporting = false;
			gravityUp = transform.up;
		}

		// The ray must not stop at the wheel's own collider.
		RaycastHit hit;
		collider.enabled = false;
		grounded = Physics.Raycast(transform.position, -transform.up, out hit) && hit.distance <= groundReach;
		collider.enabled = true;
		// The road's up is its normal. Moving things (cones, eggs) and roads tagged groundNoGravity
		// leave the gravity as it is.
		if (grounded && forcedGravity <= 0f && !hit.transform.rigidbody && !hit.transform.CompareTag(TagNames.GroundNoGravity))
			gravityUp = hit.transform.up;

		bool flying = jetpackForce > 0f;
		bool canDrive = !teleportedElsewhere && !runEnded && !batteryControl.IsDead && !healthControl.IsDead && brakeSpeedTimer <= 0f;
		float steer = invertFloor > 0f ? -direction : direction;

		// Steering turns the heading, then the wheel leans to the gravity's up.
		if (grounded || flying)
		{
			transform.Rotate(0f, steer * turnSpeed * deltaTime, 0f);
			turnWheel.localRotation = Quaternion.Euler(0f, steer * 20f, 0f);
		}
		if (forcedGravity <= 0f)
		{
			Vector3 forward = transform.forward - gravityUp * Dot(transform.forward, gravityUp);
			if (forward.sqrMagnitude > 0.0001f)
				targetRotation = Quaternion.LookRotation(forward, gravityUp);
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, deltaTime * 10f);

		Vector3 local = transform.InverseTransformDirection(rigidbody.velocity);
		if (grounded || flying)
		{
			float topSpeed = limitSpeedLevel > 0 ? 140f - 25f * limitSpeedLevel : float.MaxValue;
			if (boostFloor > 0f)
				topSpeed *= 1.5f;
			if (limitSpeedFloor > 0f)
				topSpeed = Mathf.Min(topSpeed, limitedSpeed);
			if (!grounded)
				topSpeed = Mathf.Min(topSpeed, airSpeed);

			// A hair above the cap (a teleport's rounding) is at the cap: it still drives, coasts or brakes.
			if (local.z > topSpeed + 0.01f)
			{
				local.z = Mathf.Lerp(local.z, topSpeed, deltaTime * 3f);
			}
			else if (canDrive && (speed || boostFloor > 0f))
			{
				float power = acceleration + (limitSpeedLevel < 0 ? -limitSpeedLevel * boostAcceleration : 0f);
				if (boostFloor > 0f)
					power *= 2f;
				local.z = Mathf.Min(local.z + (power - drag * local.z * local.z) * deltaTime, topSpeed);
			}
			else if (grounded)
			{
				// Rolls, or brakes when it cannot drive, to a stop at exactly 0.
				float deceleration = (canDrive ? coastDeceleration : brakeDeceleration) * deltaTime;
				local.z -= Mathf.Sign(local.z) * Mathf.Min(Mathf.Abs(local.z), deceleration);
			}

			// The tyre grips sideways, hardly on ice.
			if (grounded)
				local.x *= 1f - Mathf.Clamp01(deltaTime * (icyFloor > 0f ? 0.5f : 10f));
			if (flying && local.y < 3f)
				rigidbody.AddForce(gravityUp * jetpackForce, ForceMode.Acceleration);
		}
		rigidbody.velocity = transform.right * local.x + transform.up * local.y + transform.forward * local.z;
		rigidbody.AddForce(-gravityUp * gravity, ForceMode.Acceleration);
		realForwardVelocity = local.z;

		if (!runEnded)
		{
			if ((speed && canDrive) || dischargeAlwaysBattery)
				batteryControl.Discharge(dischargePerSecond * deltaTime);
			speedometer.AddDistance(realForwardVelocity, deltaTime);
		}
		if (realForwardVelocity > 100f && !trailControl.gameObject.activeSelf)
			trailControl.gameObject.SetActive(true);

		// The squeal, on the wheel's own audio source, plays while playSquealing counts and stopSquealing does not.
		if (audio)
		{
			bool squeal = playSquealing > 0f && stopSquealing <= 0f;
			if (squeal && !audio.isPlaying)
				audio.Play();
			else if (!squeal && audio.isPlaying)
				audio.Stop();
		}

		// The automatic gadgets.
		if (batteryControl.IsDead && gadgets.battery.stored)
			gadgets.battery.Activate();

		if (grounded || flying || teleportedElsewhere)
			timerOffRoad = 0f;
		else
			timerOffRoad += deltaTime;

		if (timerOffRoad > offRoadSeconds)
		{
			// The automatic portal brings the wheel back to the last exit, which resets the timer.
			if (gadgets.portalA.stored)
				gadgets.portalA.Activate();
			else if (!runEnded)
			{
				runEnded = true;
				gameController.SetGameState(GlobalVariables.GameStates.Dashboard);
			}
		}
	}

	private static float Dot(Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

////////////////NOTIFICATIONS////////////////////////////

	/// <summary>
	/// Freezes the wheel and keeps its velocity for GameContinue. The battery, the health and the
	/// trail are paused with it.
	/// </summary>
	public void GamePaused()
	{
		if (gamePaused)
			return;
		gamePaused = true;
		velocityPaused = rigidbody.velocity;
		rigidbody.velocity = Vector3.zero;
		rigidbody.isKinematic = true;
		if (audio)
			audio.Stop();
		trailControl.gamePaused = true;
		batteryControl.GamePaused();
		healthControl.GamePaused();
	}

	public void GameContinue()
	{
		if (!gamePaused)
			return;
		gamePaused = false;
		rigidbody.isKinematic = false;
		rigidbody.velocity = velocityPaused;
		trailControl.gamePaused = false;
		batteryControl.GameContinue();
		healthControl.GameContinue();
	}
}
