/*
 * Fires a laser from a level 3 to 5 egg at the player's wheel while the wheel stays in this
 * trigger and is not invisible. Each shot runs as a coroutine, and readyToShoot blocks the next
 * shot until its delay ends. Pausing only stops new shots from starting.
 */
using System.Collections;
using UnityEngine;

public class EggShootTrigger : MonoBehaviour {

	private EggControl eggControl;
	GameObject wheelGM;
	private LineRenderer shootRenderer;
	bool gamePause;
	Wheel wheelControl;
	int shootsCounter;
	bool readyToShoot=true;
	
	private void Awake (){
		NotificationCentre.AddObserver(this,"GameContinue");	
		NotificationCentre.AddObserver(this,"GamePaused");
		eggControl=transform.parent.parent.GetComponent<EggControl>();
		shootRenderer=gameObject.GetComponent<LineRenderer>();
		wheelGM=GameObject.FindWithTag(TagNames.Player);
		wheelControl=wheelGM.GetComponent<Wheel>();
		
	}
	
	private void OnTriggerEnter(Collider other){
		OnTriggerStay(other);
	}
	
	private void OnTriggerStay(Collider other){
		if (gamePause)	return;
		if (other.CompareTag(TagNames.Player) && readyToShoot && !wheelControl.WheelInvisible){
			// Levels 3, 4 and 5 wait 0.2, 0.4 and 0.65 seconds between shots. Level 5 also pushes
			// twice as hard.
			if (eggControl.eggLevel==3){
				StartCoroutine(ShootLaser(0.2f,900));
				return;
			}
			else if(eggControl.eggLevel==4){
				StartCoroutine(ShootLaser(0.4f,900));
				return;
			}
			else if(eggControl.eggLevel==5){
				StartCoroutine(ShootLaser(0.65f,1800));
				return;
			}
		}
	}
	
	private IEnumerator ShootLaser(float delay, float force){
	readyToShoot=false;
	RaycastHit myHit=new RaycastHit();
	// If the ray, cast from one unit ahead, first hits something not named like the wheel, the
	// shot is cancelled and the trigger re-arms after 0.5 seconds.
	if (Physics.Raycast(transform.position+transform.forward,transform.forward,out myHit)){
			//Si existe un objeto enmedio
		if (myHit.transform.name!=wheelGM.name){
			yield return new WaitForSeconds(0.5f);
			readyToShoot=true;
			yield break;
		}
	}
	// Pushing applies the force toward the wheel. LimitSpeed passes twice the delay and 1.5 times
	// the egg level.
	if (eggControl.shootMethod==EggControl.ShootMethod.Pushing){
		wheelControl.GetShootForce((wheelGM.transform.position-transform.position).normalized*force,eggControl.eggLevel*2f);
	}
	else if (eggControl.shootMethod==EggControl.ShootMethod.LimitSpeed){
		wheelControl.GetShootLimitSpeed(delay*2,eggControl.eggLevel*1.5f);
	}
	shootRenderer.SetPosition(1,new Vector3(0,0, Vector3.Distance(transform.position, wheelGM.transform.position)));
	shootRenderer.enabled=true;
	audio.Play();
	yield return new WaitForSeconds(0.03f);
	shootRenderer.enabled=false;
	shootsCounter++;
	// Every third shot, the wait before re-arming grows to 2 seconds.
	if (shootsCounter>=3){
		shootsCounter=0;
		delay=2;
	}
	yield return new WaitForSeconds(delay);
	readyToShoot=true;
	}
	
	
	/// <summary>
	/// Resets the shot state when a pooled egg is reused, because deactivation stops a running
	/// coroutine before it can re-arm.
	/// </summary>
	private void OnEnable(){
		audio.Stop();
		shootRenderer.enabled=false;
		readyToShoot=true;
		shootsCounter=0;
	}
	
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// while the game is paused in the Control Pause script
	///</summary>
	public void GamePaused(){
		gamePause=true;
	}
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// then the game continue in the Control Pause script
	///</summary>
	public void GameContinue(){
		gamePause=false;
	}

}
