/*
 * Fires one instant laser ray along the line renderer's forward axis and shows the beam for 0.03
 * s. Shoot refuses while a beam is shown and, unless forced, needs an active target. A hit on an
 * enemy body damages it, other hits in synced multiplayer are sent as RPCs, and a forced shot that
 * hits nothing draws a 500-unit beam. HideLaserShot, run by Invoke or by ColliderDetected, clears
 * the busy flag.
 */
using UnityEngine;

public class LaserWheelShootTrigger : MonoBehaviour
{

		public LineRenderer shootRenderer;
		public GameObject energyPrefab;
		public Color energyImpactColor = Color.white;
		[System.NonSerialized]
		public EnemyTarget enemyTarget;
		[System.NonSerialized]
		public bool iAmLeftLaser;
		private bool isShooting;

		public bool IsShooting {
				get {
						return isShooting;
				}
		}

		public void ColliderDetected ()
		{
				if (isShooting) {
						HideLaserShot ();
				}
		}

		public bool Shoot (bool forceToShoot = false)
		{
				// The busy flag blocks a second shot until HideLaserShot runs.
				if (isShooting) {
						return false;
				}
				if (!forceToShoot) {
						if (enemyTarget == null || !enemyTarget.gameObject.activeInHierarchy) {
								return false;
						}
				}
				RaycastHit hit = new RaycastHit ();
				// Returns true only when a shot was fired; an unforced ray that hits nothing
				// returns false even when a target is set.
				if (Physics.Raycast (shootRenderer.transform.position, shootRenderer.transform.forward, out hit)) {
						isShooting = true;
						if (hit.transform.gameObject.CompareTag (TagNames.EnemyBody)) {
								hit.transform.gameObject.GetComponent<EnemyBody> ().GetShotFromLaser ();
						} else if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled) {
								if (hit.transform.gameObject.CompareTag (TagNames.OtherPlayer)) {
										GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("LaserShootPlayerHit", RPCMode.Others, iAmLeftLaser);
								} else {
										GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("LaserShootPoint", RPCMode.Others, iAmLeftLaser, hit.point);
								}
						}
						// The beam's second point is placed hit.distance along z.
						shootRenderer.SetPosition (1, new Vector3 (0f, 0f, hit.distance));
						shootRenderer.enabled = true;
						// The impact effect is tilted 90 degrees about x from this object's
						// rotation and tinted with energyImpactColor.
						GameObject newEnergy = Instantiate (energyPrefab, hit.point, transform.rotation * Quaternion.Euler (90f, 0f, 0f)) as GameObject;
						newEnergy.renderer.material.SetColor ("_EmissiveColor", energyImpactColor);
						if (audio) {
								audio.Play ();
						}
						Invoke ("HideLaserShot", 0.03f);
						return true;
				} else if (forceToShoot) {
						isShooting = true;
						if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer && GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.SyncEnabled) {
								GlobalVariables.NetworkManager.multiPlayerController.myPlayerObj.networkView.RPC ("LaserShootSky", RPCMode.Others, iAmLeftLaser);
						}
						shootRenderer.SetPosition (1, new Vector3 (0f, 0f, 500f));
						shootRenderer.enabled = true;
						if (audio) {
								audio.Play ();
						}
						Invoke ("HideLaserShot", 0.03f);
						return true;	
				}
				return false;
		}

		private void HideLaserShot ()
		{
				shootRenderer.enabled = false;
				isShooting = false;
		}
}
