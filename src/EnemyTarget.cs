using UnityEngine;

/// <summary>
/// Shows a screen-space laser reticle over the enemy for 0.3 s after each ShowTarget call.
/// </summary>
public class EnemyTarget : MonoBehaviour {

	[System.NonSerialized]
	public ViewFinderGUI viewFinderGUI;
	private RectTransform myLaserTarget;
	private NotificationsControl notificationsControl;
	private float targetCounter;
	private Camera mainCamera;
	
	private void Awake (){
		notificationsControl=GameObject.FindWithTag(TagNames.Notifications).GetComponent<NotificationsControl>();
		mainCamera=GameObject.FindWithTag(TagNames.MainCamera).GetComponent<Camera>();
	}
	
	void Update () {
		if (myLaserTarget!=null){
			targetCounter-=Time.deltaTime;
			if (targetCounter<=0){
				DestroyLaserTarget();
			}else{
				
				Vector3 targetScreenPos = mainCamera.WorldToViewportPoint(transform.position);
				// A negative z means the enemy is behind the camera, and x or y outside 0 to 1
				// means it is off screen. In both cases the reticle is hidden but kept.
				if (targetScreenPos.z < 0 || targetScreenPos.x < 0 || targetScreenPos.x > 1 || targetScreenPos.y < 0 || targetScreenPos.y > 1)
					myLaserTarget.gameObject.SetActive(false);
				else{
					// Viewport coordinates are scaled to pixels. For example, 0.5 on a 1920-wide
					// screen gives 960.
					myLaserTarget.anchoredPosition3D=new Vector3(targetScreenPos.x*Screen.width, targetScreenPos.y*Screen.height, 0);
					myLaserTarget.gameObject.SetActive(true);
				}
			}
		}
	}
	
	public void ShowTarget(){
		if (myLaserTarget==null) {
			myLaserTarget=notificationsControl.ShowLaserTarget();
			viewFinderGUI=myLaserTarget.GetComponent<ViewFinderGUI>();
			// The teleport subscription is added only when the reticle is created, and removed in
			// DestroyLaserTarget, so it is never added twice.
			EventManager.TeleportedEvents+=DestroyLaserTarget;
		}
		// Repeated calls keep the reticle alive by resetting the countdown.
		targetCounter=0.3f;
	}
	
	///<summary>
	///	Se aplica cuando el huevo ha recibido un disparo desde el script PlayerControl
	///</summary>
	public void EnemyDestroyed(){
		DestroyLaserTarget();
		gameObject.SetActive(false);
	}

	private void OnDisable(){
		// Disabling the enemy removes the reticle, since its countdown only runs while this
		// object is active.
		DestroyLaserTarget();
	}
		
	private void DestroyLaserTarget(){
		if (myLaserTarget!=null){
			EventManager.TeleportedEvents-=DestroyLaserTarget;
			Destroy(myLaserTarget.gameObject);
			targetCounter=0;
		}
	}
	
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// while the game is paused in the Control Pause script
	///</summary>
	public void GamePaused(){
		if (myLaserTarget!=null){
			viewFinderGUI.ShowTarget=false;
		}
	}
	
	///<summary>
	///	This method (read over) is notify with the event manager
	/// then the game continue in the Control Pause script
	///</summary>
	public void GameContinue(){
		if (myLaserTarget!=null){
			viewFinderGUI.ShowTarget=true;
		}
	}
}
