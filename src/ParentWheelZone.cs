using UnityEngine;

/// <summary>
/// Parents the wheel and the main camera to this object, so they are carried along while it moves.
/// </summary>
public class ParentWheelZone : MonoBehaviour {
	
	private Wheel wheelScript;
	private Transform wheelTrans;
	private GameObject mainCamera;
	private float wheelOnZone;
	private bool wheelTouchedGround;
	
	void Awake()
	{
		wheelTrans = GameObject.FindWithTag(TagNames.Player).transform;
		wheelScript = wheelTrans.GetComponent<Wheel>();
		
		mainCamera = GameObject.FindWithTag(TagNames.MainCamera);
	}
	
	void Update()
	{
		if(wheelOnZone > 0f)
		{
			wheelOnZone -= Time.deltaTime;
			
			if(wheelOnZone <= 0f)
			{
				LeaveWheel();
			}
		}
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if (collision.gameObject.CompareTag(TagNames.Player)) 
		{
			wheelTouchedGround = true;
			
			// The wheel stays parented for 0.2 s after the last refresh. Only OnTriggerStay
			// refreshes this timer, so the zone needs a trigger collider as well.
			wheelOnZone = 0.2f;
			
			Transform thisParent = transform;
			
			wheelTrans.parent = thisParent;
			mainCamera.transform.parent = thisParent;
		}
	}
		
	void OnCollisionStay(Collision collision) 
	{
		if(collision.gameObject.CompareTag(TagNames.Player))
		{
			Quaternion targetRotation = Quaternion.LookRotation(transform.forward,-collision.contacts[0].normal) * //this line give us the Roations to make the body look to the direction of the ramp
			Quaternion.AngleAxis(90 - Vector3.Angle(transform.forward,-collision.contacts[0].normal),Vector3.right); //this line give us the Rotations to make the wheel face perpendicular to the direction returned on the last line of code (Before the * symbol), basically it rotates the wheel 90 degrees minus the angular difference between his forward vector and his higher Rotation vector, '90 - Vector3.Angle(transform.forward,-surface.up)'
			
			wheelScript.targetRotation = targetRotation;
			wheelTrans.rotation = Quaternion.Lerp(wheelTrans.rotation,targetRotation,Time.deltaTime*5f);
		}
	}
		
	void OnTriggerStay (Collider other) 
	{	
		// Being inside the trigger keeps the wheel only after a real collision has happened.
		if (wheelTouchedGround && other.CompareTag(TagNames.Player))
		{	
			wheelOnZone = 0.2f;
		}
	}
	
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			LeaveWheel();
		}
	}
	
	private void LeaveWheel()
	{
		// The wheel is detached only if this zone is still its parent, because another zone may
		// have taken it.
		if(wheelTrans.parent == transform)
		{
			mainCamera.transform.parent = wheelTrans.parent = null;
			
			// After detaching, the wheel is given its current forward and up directions.
			wheelScript.ChangeGravity(wheelTrans.forward,wheelTrans.up);
			
		}
		
		wheelOnZone = 0f;
		wheelTouchedGround = false;
	}
	
	void OnEnable()
	{
		EventManager.TeleportedEvents += Teleporting;
	}
	
	void OnDisable()
	{
		EventManager.TeleportedEvents -= Teleporting;
		
		// Releases the wheel so it is not left parented to a disabled object.
		LeaveWheel();
	}
	
	public void Teleporting()
	{
		LeaveWheel();
	}
}
