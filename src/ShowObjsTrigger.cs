/*
 * Shows a list of objects when the player enters the trigger, or hides them if hideObjInstead is
 * set. On disable or teleport it deactivates the list again, unless it hides. If
 * destroyScriptAfter is set and it has fired, it instead removes its teleport handler and the
 * component itself.
 */
using UnityEngine;

public class ShowObjsTrigger : MonoBehaviour {
	
	public GameObject[] listOfObjects;
	
	public bool hideObjInstead;
	
	[Tooltip("Destroy this script after first trigger event")]
	public bool destroyScriptAfter;
	
	private bool triggered;
	
	void Start()
	{
		EventManager.TeleportedEvents += Teleporting;
	}
	
	void OnDestroy()
	{
		EventManager.TeleportedEvents -= Teleporting;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			triggered = true;
			
			for (int i = 0; i < listOfObjects.Length; i++) 
			{
				listOfObjects[i].SetActive(!hideObjInstead);
			}
		}
	}
	
	void OnDisable()
	{
		if(destroyScriptAfter && triggered)
		{
			EventManager.TeleportedEvents -= Teleporting;
			
			Destroy(this);
		}
		else
		{
			if(hideObjInstead)
			{
				return;
			}
			
			for (int i = 0; i < listOfObjects.Length; i++) 
			{
				listOfObjects[i].SetActive(false);
			}
		}
	}
	
	private void Teleporting()
	{
		OnDisable();
	}
}
