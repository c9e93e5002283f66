/*
 * Places speed-up pickups along the track and raises the wheel's speed limit when one is
 * collected. ShowSpeedUpAsset places one pickup after more than 2000 m since the last, alternating
 * a capsule and a barrier. IncreaseSpeed raises the limit and picks a notification, with the
 * unlimited-speed message and achievement given once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpController : MonoBehaviour {
	public BarrierSpeedUp barrierSpeedUp;
	public SpeedUpCapsule speedUpCapsule;

	private float lastDistance;
	private NotificationsControl notificationsControl;
	private Speedometer speedometer;
	private Wheel wheelScript;
	private bool noLimitSpeedReached;
	private MyGooglePlay myGooglePlay;
	private bool showCapsule=true;
	public Image unlimitedSpeed;

	void Awake() {
		notificationsControl=GameObject.FindWithTag(TagNames.Notifications).GetComponent<NotificationsControl>();
		speedometer=GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
		wheelScript=GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
	}
	
	void Start() {
		myGooglePlay=GameObject.FindWithTag(TagNames.GooglePlay).GetComponent<MyGooglePlay>();
	}
	
	public void ShowSpeedUpAsset(Transform transPoint, float distForCapsule) {
		// Example: with lastDistance at 0 and 2100 m covered, a pickup is placed; the next needs
		// more than 4100 m.
		if (speedometer.GetDistance>lastDistance+2000) {
			lastDistance=speedometer.GetDistance;
			if (showCapsule) {
				// The capsule goes distForCapsule ahead of the point, 10 units up and a random ±10
				// sideways, and falls along the point's up direction.
				Vector3 pos=transPoint.position+transPoint.forward*distForCapsule+transPoint.up*10+transPoint.right*Random.Range(-10f,10f);
				speedUpCapsule.transform.position=pos; speedUpCapsule.gameObject.SetActive(true);
				speedUpCapsule.GravityDirection=transPoint.up;
				showCapsule=false;
			} else {
				barrierSpeedUp.transform.position=transPoint.position; barrierSpeedUp.transform.rotation=transPoint.rotation;
				barrierSpeedUp.gameObject.SetActive(true);
				showCapsule=true;
			}
		}
	}
	
	public void IncreaseSpeed() {
		wheelScript.IncreaseSpeedLimit();
		// The first time LimitSpeedLevel reaches zero or below, the unlimited message and icon
		// appear; later negative levels show "Boost increased!".
		if (!noLimitSpeedReached && wheelScript.LimitSpeedLevel<=0) {
			notificationsControl.ShowNotification("No limit speed ! ! !",false,false);
			unlimitedSpeed.color=new Color(1,1,1,1);
			noLimitSpeedReached=true;
			if (myGooglePlay.Authenticated) {
				myGooglePlay.UnlockAchievementUnlimitedSpeed();
			}
		} else if (wheelScript.LimitSpeedLevel<0)
			notificationsControl.ShowNotification("Boost increased!",false,false);
		else notificationsControl.ShowNotification("Speed increased!",false,false);
	}

	public bool NoLimitSpeedReached { get { return noLimitSpeedReached; } }
}
