/*
 * Raises LaserShotEvents when hit by a laser, and skips the call when nothing has subscribed.
 */
using UnityEngine;
public class EnemyBody : MonoBehaviour {

	public delegate void DelegateEvent();
	public event DelegateEvent LaserShotEvents;
	
	public void GetShotFromLaser(){
		if (LaserShotEvents!=null){
			LaserShotEvents();
		}
	}

}
