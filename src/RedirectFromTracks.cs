/*
 * Holds inspector settings only: folders, the level and track name to load, and the redirect and
 * build flags; Awake does nothing.
 */
using UnityEngine;

public class RedirectFromTracks : MonoBehaviour {
	
	public Transform[] folders;
	
	public GlobalVariables.LevelsList loadLevel = GlobalVariables.LevelsList.Level01;
	
	public string loadTrack = "Track02";

	public bool redirect = true;
	
	public bool buildTrack = true;
	
	void Awake()
	{
	}
}
