/*
 * Sets up a pooled egg enemy each time it is placed. It copies the spawn transform and turns the
 * speedometer distance and player experience level into a speed value. That value picks a level
 * from 1 to 5, which sets the egg's color, shooting trigger and target marker. The egg's EggMotion
 * is then configured and started. A laser hit reported through the EnemyBody event drops the egg
 * back to a harmless level 1.
 */
using UnityEngine;

public class EggControl : MonoBehaviour {
	
	public GameObject shootTrigger;
	public GameObject frontTrigger;
	public EggMotion eggMotionScript;
	public GameObject egg04;
	[System.NonSerialized]
	public int eggLevel;
	[System.NonSerialized]
	public ShootMethod shootMethod;
	public enum ShootMethod{
		Pushing,
		LimitSpeed
	}
	
	private LineRenderer shootRenderer;
	private Speedometer speedometer;
	private GameObject myEnergyImpact;
	private GameController gameController;
	
	private void Awake ()  {
		gameController= GameObject.FindWithTag(TagNames.GameController).GetComponent<GameController>();
		speedometer=GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
		shootRenderer=shootTrigger.GetComponent<LineRenderer>();
	}
	
	private void Start () {
		// Laser hits on the egg body are routed to GetShotByLaser.
		eggMotionScript.gameObject.GetComponent<EnemyBody>().LaserShotEvents += GetShotByLaser;
	}
	
	//Se aplica desde script EggGenerator
	public void SetEgg(Transform transPosition,float randomDistanceX, float randomDistanceY){
		transform.position			= transPosition.position;
		transform.rotation			= transPosition.rotation;
		eggMotionScript.rangeRandomMotion	= new Vector2(randomDistanceX,randomDistanceY);
		// Example: a distance of 4500 at experience level 3 gives PingPong(4500,4000)=3500, which
		// is level 4. At experience level 6 it gives 4500%5000=4500, which is level 5.
		float velocityValue=0;
		if (gameController.PlayerExpLevel<2){
			velocityValue=Mathf.PingPong(speedometer.GetDistance,3000);
		}else if (gameController.PlayerExpLevel<5){
			velocityValue=Mathf.PingPong(speedometer.GetDistance,4000);
		}else if (gameController.PlayerExpLevel<8){
			velocityValue=speedometer.GetDistance%5000;
		}else{
			velocityValue=Mathf.PingPong(speedometer.GetDistance,6000);
		}
		
		eggMotionScript.SetSpeed(velocityValue);
		
		frontTrigger.SetActive(false);
		
		// The thresholds are strict, so exactly 4000 is level 4 and exactly 1000 falls through to
		// level 1.
		if (velocityValue>4000){
			eggLevel=5;
			RandomShootMethod(); //se activa en esta secuencia para emitir rayo solo cuando se detecta la rueda
			shootRenderer.SetColors(Color.red,Color.white);
			eggMotionScript.SetColor(Color.red);
			eggMotionScript.eggEnemyTarget.gameObject.SetActive(true);
		}
		else if (velocityValue>3000){
			eggLevel=4;
			RandomShootMethod();
			frontTrigger.SetActive(true);
			shootRenderer.SetColors(Color.magenta,Color.white);
			eggMotionScript.SetColor(Color.magenta);
			eggMotionScript.eggEnemyTarget.gameObject.SetActive(true);
		}
		else if (velocityValue>2000){
			eggLevel=3;
			RandomShootMethod();
			shootRenderer.SetColors(Color.yellow,Color.white);
			eggMotionScript.SetColor(Color.yellow);
			eggMotionScript.eggEnemyTarget.gameObject.SetActive(true);
		}
		else if (velocityValue>1000){
			eggLevel=2;
			shootTrigger.SetActive(false);
			eggMotionScript.renderer.enabled=true;
			egg04.SetActive(false);
			eggMotionScript.SetColor(Color.cyan);
			eggMotionScript.eggEnemyTarget.gameObject.SetActive(false);
		}
		else{
			shootTrigger.SetActive(false);
			eggMotionScript.renderer.enabled=true;
			egg04.SetActive(false);
			eggLevel=1;
			eggMotionScript.SetColor(Color.green);
			eggMotionScript.eggEnemyTarget.gameObject.SetActive(false);
		}
		eggMotionScript.StartMotion();
	}
	
	/// <summary>
	/// Turns the shooting trigger on and picks either method with equal odds. Pushing shows egg04
	/// instead of the main renderer, and LimitSpeed does the reverse.
	/// </summary>
	private void RandomShootMethod(){
		shootTrigger.SetActive(true);
		switch(Random.Range(0,2)){
		case 0:
				shootMethod=ShootMethod.Pushing;
				eggMotionScript.renderer.enabled=false;
				egg04.SetActive(true);
				break;
		case 1:
				shootMethod=ShootMethod.LimitSpeed;
				eggMotionScript.renderer.enabled=true;
				egg04.SetActive(false);
				break;
		}
	}
	
	//Se aplica desde script PlayerControl
	private void GetShotByLaser(){
		// Keeps the egg in the scene as a white level 1 egg. Its target is removed and both
		// triggers are off. Clearing PlayerInRange makes it wander toward a new point.
		eggMotionScript.eggEnemyTarget.EnemyDestroyed();
		frontTrigger.SetActive(false);
		shootTrigger.SetActive(false);
		eggLevel=1;
		eggMotionScript.SetColor(Color.white);
		eggMotionScript.PlayerInRange=false;
	}

}
