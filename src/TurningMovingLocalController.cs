using UnityEngine;

/// <summary>
/// Gets attached to any object to be rotated in the game
/// </summary>
/// 
public class TurningMovingLocalController : MonoBehaviour
{
	/// <summary>
	/// Indicates wether to rotate the object
	/// </summary>
	public bool rotateObject = true;
	
	/// <summary>
	/// Direction of the rotation
	/// </summary>
	public Vector3 rotationDirection;
	
	/// <summary>
	/// If the rotation world be a Ping Pong
	/// </summary>
	public bool rotationIsPingPong;
	
	/// <summary>
	/// Waiting seconds at the extreme positions
	/// </summary>
	[Tooltip("Waiting seconds at the extreme positions")]
	public float pingPongPause = 1f;
	
	/// <summary>
	/// Indicates wether to move the object
	/// </summary>
	public bool moveObject = true;
	
	/// <summary>
	/// Direction of the movimentation
	/// </summary>
	public Vector3 moveDirection;
	
	/// <summary>
	/// Speed of the Ping Pong
	/// </summary>
	public float pingPongSpeed = 1f;
	
	/// <summary>
	/// Start with a random position between the Ping Pong Positions and Rotations
	/// </summary>
	[Tooltip("Start with a random position between the Ping Pong Positions and Rotations")]
	public bool randomPingPong;
	
	/// <summary>
	/// Move the obj only if it's rendered
	/// </summary>
	[Tooltip("Move the obj only if it's rendered")]
	public bool moveWhenVisible;
	
	private Quaternion rotationStart;
	private Quaternion rotationEnd;
	
	private Vector3 positionStart;
	private Vector3 positionEnd;
	
	private bool gamePause;
	
	private float pingPongCounter;
	
	private float timerPause;
	
	private bool _isVisible;
	
	void Awake()
	{
		NotificationCentre.AddObserver(this,"GameContinue");
		NotificationCentre.AddObserver(this,"GamePaused");
		
		// Start and end poses are captured once, from the pose at Awake. rotationDirection is an
		// Euler offset for ping-pong rotation and degrees per second for continuous spin.
		rotationStart = transform.localRotation * Quaternion.identity;
		rotationEnd = transform.localRotation * Quaternion.Euler(rotationDirection);
		
		positionStart = transform.localPosition;
		positionEnd = transform.localPosition + new Vector3(moveDirection.x,moveDirection.y,moveDirection.z);
		
	}
	
	void OnEnable()
	{
		if(randomPingPong)
		{
			pingPongCounter = Random.Range(0f,1f);
			timerPause = 0f;
			
			if(Random.Range(0,2) == 1)
			{
				// A negative speed makes the first leg run back toward the start pose instead of
				// the end pose.
				pingPongSpeed *= -1f;
			}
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

	void Update ()
	{
		// && binds tighter than ||, so pausing always stops the object, while visibility matters
		// only when moveWhenVisible is set.
		if (moveWhenVisible && !_isVisible || gamePause)
		{
			return;
		}
		
		// A single counter in 0..1 drives both the position and the ping-pong rotation, so they
		// always reach their ends together.
		if((rotateObject && rotationIsPingPong) || moveObject)
		{
			if(timerPause > 0f)
			{
				timerPause -= Time.deltaTime;
			}
			else
			{
				pingPongCounter += Time.deltaTime*pingPongSpeed;
				
				// The counter is clamped to its end, reversed, and held for pingPongPause seconds.
				// With a speed of 0.5, each leg takes 2 s plus the pause.
				if(pingPongCounter >= 1f)
				{
					pingPongCounter = 1f;
					pingPongSpeed *= -1f;
					timerPause = pingPongPause;
				}
				else if(pingPongCounter <= 0f)
				{
					pingPongCounter = 0f;
					pingPongSpeed *= -1f;
					timerPause = pingPongPause;
				}
			}
		}
		
		if(rotateObject)
		{
			if(rotationIsPingPong == true)
			{
				transform.localRotation = Quaternion.Lerp(rotationStart , rotationEnd, pingPongCounter);
			}
			else
			{
				// Continuous spin ignores the counter and the pause timer.
				transform.Rotate(rotationDirection*Time.deltaTime,Space.Self);
			}
		}
		
		if(moveObject)
		{
			transform.localPosition = Vector3.Lerp(positionStart,positionEnd,pingPongCounter);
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
