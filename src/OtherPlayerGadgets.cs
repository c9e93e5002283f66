using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class OtherPlayerGadgets : MonoBehaviour {
	public MultiplayerWheelDoorsControl wheelDoorsControl;
	
	public GameObject laserPrefab;
	
	public GameObject shieldGM;
	
	private MultiplayerLaserWheelControl laserControlR, laserControlL;
	private bool laserLoaded, jetpackLoaded;
	//LASER---------------------------------------------------------------------
	//This function allows the laser appear
	[RPC]
	public void LoadLasers () {
		// Opens the doors and marks lasers loaded in one assignment.
		laserLoaded = wheelDoorsControl.OpenDoors = true;
		
		// Cancels a pending unload so it cannot destroy the lasers being loaded.
		StopCoroutine("IUnloadLasers");
		StartCoroutine("ILoadLasers");
	}
	
	[RPC]
	public void UnloadLasers () {
		laserLoaded = false;
		// Cancels a pending load so it cannot bring the lasers out after the unload.
		StopCoroutine("ILoadLasers");
		// Doors stay open while the jetpack still uses them.
		if (!jetpackLoaded) {
			StartCoroutine("IUnloadLasers");
		}
	}
	
	[RPC]
	public void LaserShootPlayerHit (bool isLaserLeft) {
		if (isLaserLeft)
			laserControlL.LaserShootAtPlayer();
		else
			laserControlR.LaserShootAtPlayer();
	}
	
	[RPC]
	public void LaserShootPoint (bool isLaserLeft, Vector3 pointHit) {
		if (isLaserLeft)
			laserControlL.LaserShoot(pointHit);
		else
			laserControlR.LaserShoot(pointHit);
	}
	
	[RPC]
	public void LaserShootSky (bool isLaserLeft) {
		if (isLaserLeft)
			laserControlL.LaserShoot();
		else
			laserControlR.LaserShoot();
	}
	
	private IEnumerator ILoadLasers () {
		//Check if the doors off the wheel are opened
		while (wheelDoorsControl.DoorState != WheelDoorsControl.DoorStates.Opened) {
			yield return null;
		}
		
		//Check if the lasers are already generated
		if (laserControlL == null) {
			GameObject myLaserL = Instantiate(laserPrefab) as GameObject;
			myLaserL.transform.SetParent(transform, false);
			laserControlL = myLaserL.GetComponent<MultiplayerLaserWheelControl>();
		}

		//Activate the laser
		laserControlL.SetLaser(true);
		
		// Short delay staggers the right laser after the left.
		yield return new WaitForSeconds(0.1f);

		
		//Check if the lasers are already generated
		if (laserControlR == null) {
			GameObject myLaserR = Instantiate(laserPrefab) as GameObject;
			myLaserR.transform.SetParent(transform, false);
			laserControlR = myLaserR.GetComponent<MultiplayerLaserWheelControl>();
		}

		// false selects the right side, which mirrors the laser.
		laserControlR.SetLaser(false);
	}
	
	private IEnumerator IUnloadLasers () {
		//Hide the lasers
		if (laserControlL != null)
			laserControlL.ShowLaser = false;
		if (laserControlR != null)
			laserControlR.ShowLaser = false;

		//Check if the lasers are inside
		while ((laserControlR != null && laserControlR.LaserState != LaserWheelControl.LaserStates.Inside) || (laserControlL != null && laserControlL.LaserState != LaserWheelControl.LaserStates.Inside)) {
			yield return null;
		}
		
		//Destroy the lasers
		if (laserControlR != null)
			Destroy(laserControlR.gameObject);
		if (laserControlL != null)
			Destroy(laserControlL.gameObject);
		
		//Wait a frame to wait the destroy process
		yield return null;
		
		//If no laser or jetpack is loaded, close the doors
		if (!laserLoaded && !jetpackLoaded) {
			wheelDoorsControl.OpenDoors = false;
		}
	}
	
	[RPC]
	public void ShowShield () {
		shieldGM.SetActive(true);
	}
}
