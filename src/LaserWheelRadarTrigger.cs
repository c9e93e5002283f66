/*
 * Tracks an enemy inside the laser's radar trigger and aims the laser at it. Each trigger-stay
 * frame renews a 0.5 s in-range timer and picks a target if none is set. While the timer lasts,
 * Update turns the laser toward the target; afterwards it slerps the laser back to rest over about
 * a quarter second and tells the control the laser is no longer busy.
 */
using UnityEngine;

public class LaserWheelRadarTrigger : MonoBehaviour
{

		public LaserWheelShootTrigger laserShoot;
		public LaserWheelControl laserControl;
		public Transform laserTrans, laserTransPointer;
		private float enemyInRange;
		[System.NonSerialized]
		public bool gamePause;
		private Vector3 pointerPoint = new Vector3 (0f, 0f, 0.85f),
						laserPoint = new Vector3 (-1.24f, 0.15f, 0f);
		private float timerResetPosition = 1f;

		public void SetLaserRightSide ()
		{
				laserPoint = new Vector3 (1.24f, 0.15f, 0f);
		}

		public void ResetLaserPosition ()
		{
				laserTransPointer.localPosition = pointerPoint;
				laserTrans.localPosition = laserPoint;
		}

		void Update ()
		{
				if (gamePause) {
						return;
				}
				if (enemyInRange > 0f) {
						enemyInRange -= Time.deltaTime;
						// A lapsed timer, or a target that is gone or inactive, drops the target.
						if (enemyInRange <= 0f || laserShoot.enemyTarget == null || !laserShoot.enemyTarget.gameObject.activeSelf) {
								enemyInRange = 0f;
								laserShoot.enemyTarget = null;
						} else if (collider.enabled) {
								Vector3 pos = laserShoot.enemyTarget.transform.position - laserTrans.position;
								laserTrans.rotation = Quaternion.Slerp (laserTrans.rotation, Quaternion.LookRotation (pos, laserTrans.parent.transform.up), Time.deltaTime * 5f);
						}
						// Zeroing starts the reset slerp once the enemy leaves; ColliderDetected
						// sets the timer to 1, so the next reset frame snaps straight to rest.
						timerResetPosition = 0f;
				} else if (laserControl.LaserState == LaserWheelControl.LaserStates.Ready && timerResetPosition <= 1f && !laserShoot.IsShooting) {
						laserTrans.localRotation = Quaternion.Slerp (laserTrans.localRotation, Quaternion.identity, timerResetPosition);
						// At 4 per second the return takes about 0.25 s; e.g. frames of 0.02 s add
						// 0.08 each.
						timerResetPosition += Time.deltaTime * 4f;
						if (timerResetPosition > 1f) {
								ResetLaserPosition ();
								laserControl.IsBusyShooting = false;
						}
				}
		}

		public void ColliderDetected ()
		{
				timerResetPosition = 1f;
		}

		void OnTriggerStay (Collider other)
		{
				if (other.CompareTag (TagNames.EnemyTarget)) {
						enemyInRange = 0.5f;
						if (laserShoot.enemyTarget == null) {
								laserControl.IsBusyShooting = true;
								laserShoot.enemyTarget = other.GetComponent<EnemyTarget> ();
								ResetLaserPosition ();
						}
						laserShoot.enemyTarget.ShowTarget ();
				}
		}

		void OnTriggerExit (Collider other)
		{
				if (laserShoot.enemyTarget != null && other.transform == laserShoot.enemyTarget.transform) {
						enemyInRange = 0f;
						laserShoot.enemyTarget = null;
						ResetLaserPosition ();
				}
		}
}
