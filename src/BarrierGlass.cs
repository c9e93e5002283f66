/*
 * Makes a wall that throws the player back and damages them on impact. Each player contact can
 * spawn an impact effect, plays the sound, applies an impulse whose direction depends on
 * forceImpactDirection, and deals 5 damage. Hits less than 0.2 s apart get a weaker impulse. A
 * player that stays in contact for more than five physics callbacks is nudged backwards on every
 * further callback, until a new impact or OnEnable resets the count.
 */
using UnityEngine;

public class BarrierGlass : MonoBehaviour 
{
	public enum ForceImpactDirection{Left,Backward,Impact}
	
	public GameObject energyImpact;
	public bool tilingXTexture;
	public ForceImpactDirection forceImpactDirection;
	public bool energyImpactWithColor;
	public Color energyImpactColor;
	
	private int counterStuck;
	private float counterImpactTimer;
	
	private Wheel wheelScript;
	private HealthControl healthControl;
	
	void Awake()
	{
		if(tilingXTexture)
			renderer.material.SetTextureScale("_Emissive",new Vector2(transform.localScale.z,1));
		
		wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
		healthControl = wheelScript.gameObject.GetComponent<HealthControl>();
	}
	
	void OnCollisionEnter(Collision collisionInfo) 
	{
		foreach(ContactPoint contact in collisionInfo.contacts) 
		{
			if(contact.otherCollider.CompareTag(TagNames.Player))
			{
				counterStuck = 0;
				if(energyImpact)
				{
					GameObject clone = Instantiate(energyImpact, contact.point,transform.rotation) as GameObject;
					// Backward impacts turn the effect a quarter turn about its own up axis.
					// Impact copies the player's rotation, and Left keeps the wall's rotation.
					if(forceImpactDirection == ForceImpactDirection.Backward)
						clone.transform.RotateAround(clone.transform.position, clone.transform.up, 90);
					else if(forceImpactDirection == ForceImpactDirection.Impact)
						clone.transform.rotation = contact.otherCollider.transform.rotation;
					if(energyImpactWithColor)
						clone.renderer.material.SetColor("_EmissiveColor",energyImpactColor);
				}
				if(audio && audio.volume > 0f)
					audio.Play();	
				
				Vector3 addForce =  Vector3.zero;
			
				switch(forceImpactDirection)
				{
					case ForceImpactDirection.Left:
						addForce =  -transform.right;
						break;
					case ForceImpactDirection.Backward:
						addForce =  -transform.forward;
						break;
					case ForceImpactDirection.Impact:
						addForce =  (contact.otherCollider.transform.position - transform.position).normalized;
						break;
				}
				// counterImpactTimer holds the time of the last hit. Hits at 10.0 s and 10.1 s get
				// 800 and then 300, and a hit 0.2 s or more after the last one gets 800 again.
				float finalForce = (Time.time - counterImpactTimer >= 0.2f)? 800: 300;
				counterImpactTimer = Time.time;
				contact.otherCollider.rigidbody.AddForce(addForce*finalForce, ForceMode.Impulse);
				wheelScript.playSquealing = 1f;
				healthControl.GetDamage(5f,false);
			}		
		}
	}
	
	void OnCollisionStay(Collision collisionInfo) 
	{
		foreach(ContactPoint contact in collisionInfo.contacts) 
		{
			if(contact.otherCollider.CompareTag(TagNames.Player))
			{
				counterStuck++;
				// Each step moves the player one unit back along its own forward axis, opposite to
				// where it faces.
				if(counterStuck > 5)
					contact.otherCollider.transform.position = contact.otherCollider.transform.position - contact.otherCollider.transform.forward;
			}
		}
	}
	
	void OnEnable()
	{
		counterStuck = 0;	
	}
}
