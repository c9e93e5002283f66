/*
 * Tag strings used with FindWithTag and CompareTag. Each must match a tag defined in the Unity
 * project exactly, including case, or lookups return nothing and comparisons fail.
 */
using UnityEngine;

public class TagNames 
{
	public const string Player = "Player";
	
	/// <summary>
	/// Most names here are lower camelCase, unlike Player, GameController and MainCamera, so the
	/// spelling must be kept exactly as defined.
	/// </summary>
	public const string BaseCanvas = "baseCanvas";
	
	public const string GameController = "GameController";
	
	public const string Gadgets = "gadgets";
	
	public const string MainCamera = "MainCamera";
	
	public const string PrefabsGenerators = "prefabsGenerators";
	
	public const string EggsGenerator = "eggsGenerator";
	
	public const string LightFloorsGenerator = "lightFloorsGenerator";
	
	public const string GadgetsInventory = "gadgetsInventory";
	
	public const string SoundClick = "soundClick";
	
	public const string TeleportEffect = "teleportEffect";
	
	public const string OtherPlayer = "otherPlayer";
	
	public const string GroundGravity = "groundGravity";
	
	public const string GroundNoGravity = "groundNoGravity";
	
	public const string GroundForwardDir = "groundForwardDir";
	
	public const string Speedometer = "speedometer";
	
	public const string Notifications = "notifications";
	
	public const string GooglePlay = "googlePlay";
	
	public const string EnemyTarget = "enemyTarget";
	
	public const string EnemyBody = "enemyBody";

}
