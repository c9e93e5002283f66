/*
 * Moves an egg with its rigidbody around its parent point or toward the player's wheel. While
 * wandering it pushes forward toward a random target point, choosing a new one after 7 seconds,
 * within 5 units, or after more than 10 non-player contacts. While the player is in range it slows
 * down and turns to face the wheel. EggControl calls SetSpeed and StartMotion, and the triggers
 * set PlayerInRange.
 */
using UnityEngine;

public class EggMotion : MonoBehaviour {

	public GameObject energyImpact;
	public EnemyTarget eggEnemyTarget;
	public EggControl eggControl;
	public Renderer egg04;
	bool playerInRange;
	[System.NonSerialized]
	public Vector2 rangeRandomMotion=new Vector2(20,20);
	Vector3 targetPoint;
	float timerTarget;
	float smoothSpeed;
	private Color energyImpactColor=Color.white;

	GameController gameController;
	GameObject myEnergyImpact;
	int collisionCounter;
	GameObject wheelGM;
	HealthControl healthControl;
	bool gamePause;
	Vector3 velocityPause=Vector3.zero;
	
	private void Awake() {
		NotificationCentre.AddObserver(this,"GameContinue");	
		NotificationCentre.AddObserver(this,"GamePaused");
		gameController=GameObject.FindWithTag(TagNames.GameController).GetComponent<GameController>();
		wheelGM=GameObject.FindWithTag(TagNames.Player);
		healthControl=wheelGM.GetComponent<HealthControl>();
	}
	
	private void Start(){
		//sonido
		if (audio && audio.enabled){
			audio.playOnAwake=true;
			audio.Play();
		}
	}
	
	public void SetColor (Color eggColor){
		if (renderer.enabled){
			renderer.material.SetColor("_EmissiveColor",eggColor);
		}else{
			egg04.material.SetColor("_EmissiveColor",eggColor);
		}
		energyImpactColor=eggColor;
	}
	
	/// <summary>
	/// Setting true restarts the turn timer, so the Slerp toward the wheel starts from zero.
	/// Setting false picks a new wandering point at once.
	/// </summary>
	public bool PlayerInRange {
		get { return this.playerInRange; }
		set {
			this.playerInRange = value;
			if (playerInRange){
				timerTarget=0;
			}else{
				SetTargetPoint();
			}
		}
	}

	void Update () {
		
		// Out of the player's range, an egg that is not visible on its active renderer is held
		// still.
		if (gamePause || (!playerInRange && !(renderer.enabled ? renderer.isVisible : egg04.isVisible))){
			rigidbody.velocity=Vector3.zero;
			return;
		}
		
		timerTarget+=Time.deltaTime;
		transform.localPosition=new Vector3(transform.localPosition.x,0,transform.localPosition.z);
		
		if (playerInRange){
			// Damping by 0.9 each frame stops the egg while it turns toward the wheel. The
			// rotation is then flattened to yaw only.
			rigidbody.velocity*=0.9f;
			Vector3 newDirection=(wheelGM.transform.position-transform.position);
			transform.rotation=Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDirection, transform.parent.transform.up),timerTarget*0.5f);
			transform.localRotation=Quaternion.Euler(0f,transform.localRotation.eulerAngles.y, 0f);
			
		}else{
			// For the first half second after a new target the egg only slows down. After that it
			// either retargets or keeps pushing forward.
			if(timerTarget<0.5f)
				rigidbody.velocity*=0.9f;
			else
			if (timerTarget>7 || Vector3.Distance(transform.position,targetPoint)<5){
				SetTargetPoint();
			}
			else{
			rigidbody.AddRelativeForce(Vector3.forward*smoothSpeed,ForceMode.Force);
			}
			
			Vector3 newDirection=(targetPoint-transform.position);
			transform.rotation=Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newDirection, transform.parent.transform.up),timerTarget*0.1f);
		}
	}
	
	//Se aplica desde script EggControl
	public void SetSpeed(float distance){
		// Receives the speed value chosen by EggControl. Example: a value of 3500 at experience
		// level 2 gives a modifier of 1.75, smoothSpeed 375 and mass 17.75.
		float velocityModifier=distance*0.0005f; //la velocidad obtenida en el contador se agrega por kilometro recorido
		smoothSpeed=100*(1+ gameController.PlayerExpLevel*0.5f+ velocityModifier);
		rigidbody.mass=10+(10*(gameController.PlayerExpLevel*0.3f)+ velocityModifier);
	}
	
	void SetTargetPoint(){
		// Picks a point up to rangeRandomMotion.x along the parent's right axis and up to y along
		// its forward axis, in either direction.
		targetPoint=transform.parent.position+ transform.parent.right * Random.Range(-rangeRandomMotion.x, rangeRandomMotion.x) + transform.parent.forward * Random.Range(-rangeRandomMotion.y, rangeRandomMotion.y);
		timerTarget=0;
	}
	
	public void StartMotion(){
		transform.position=transform.parent.position+ transform.parent.right * Random.Range(-rangeRandomMotion.x, rangeRandomMotion.x) + transform.parent.forward * Random.Range(-rangeRandomMotion.y, rangeRandomMotion.y);
		transform.rotation=transform.parent.rotation;
		transform.localRotation=Quaternion.Euler(0,Random.Range(0f,360f),0);
		SetTargetPoint();
		gamePause=gameController.GamePaused;
		// Sets the field directly, so the PlayerInRange setter does not pick a second target
		// point.
		playerInRange=false;
	}
	
	
	
	private void OnCollisionEnter(Collision collisionInfo){
		OnCollisionStay(collisionInfo);
	}
	
	private void OnCollisionStay(Collision collisionInfo){
		if (gamePause)	return;
		foreach(ContactPoint contact in collisionInfo.contacts){
			if (contact.otherCollider.CompareTag(TagNames.Player)){
				// Only eggs above level 1 hurt on contact, and only a level 4 egg locks onto the
				// player by touching it.
				if (eggControl.eggLevel>1){
					ShootEnergy(contact);
				}
				if (eggControl.eggLevel==4){
					playerInRange=true;
					timerTarget=0;
				}
			}
			else{
				collisionCounter++;
				if (collisionCounter>10){
					SetTargetPoint();
					collisionCounter=0;
				}
			}
		}
	}
	
	private void ShootEnergy(ContactPoint contact){
		// An impact effect is created only when none exists. Every hit still pushes the wheel with
		// an impulse of 700 and deals 2 damage.
		if(!myEnergyImpact){
				myEnergyImpact=Instantiate(energyImpact,contact.point,transform.rotation) as GameObject;
				myEnergyImpact.transform.parent=transform;
				myEnergyImpact.transform.localPosition=new Vector3(myEnergyImpact.transform.localPosition.x,2.1f,myEnergyImpact.transform.localPosition.z);
				myEnergyImpact.renderer.material.SetColor("_EmissiveColor",energyImpactColor);
			}
		wheelGM.rigidbody.AddForce(-contact.normal*700,ForceMode.Impulse);
		healthControl.GetDamage(2f,false);
	}
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// while the game is paused in the Control Pause script
	///</summary>
	public void GamePaused(){
		gamePause=true;
		// Stores the velocity so GameContinue can restore it.
		velocityPause=rigidbody.velocity;
		rigidbody.velocity=Vector3.zero;
		eggEnemyTarget.GamePaused();
	}
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// then the game continue in the Control Pause script
	///</summary>
	public void GameContinue(){
		gamePause=false;
		rigidbody.velocity=velocityPause;
		eggEnemyTarget.GameContinue();
	}
	
}
