/*
 * Applies a network-received pose to the other player's object with a teleport effect: a screen
 * effect that carries the camera along when this player follows the other one, otherwise a spawned
 * effect at the old spot if it was on screen and another at the new spot.
 */
using UnityEngine;

/// <summary>
/// Control the effects that are multiplayer only.
/// </summary>
public class MultiplayerEffects : MonoBehaviour
{
    public TeleportEffects teleportEffects;
    public GameObject teleportEffectPrefab;
    public Transform cameraTrans;           //the camera transform
    public Transform otherPlayer;
    private NetworkManager networkManager;

    void Awake()
    {
        networkManager = gameObject.GetComponent<NetworkManager>();
    }

    [RPC]
    void OtherPlayerGotATeleport(Vector3 newPosition, Quaternion newRotation)
    {
        if (networkManager.multiPlayerController.followingOtherPlayer)
        {
            teleportEffects.StartEffects();
            // The camera, parented here, moves along with the next two assignments and is detached
            // again below.
            cameraTrans.parent = otherPlayer;
        }
        else if(otherPlayer.renderer.isVisible)
            Instantiate(teleportEffectPrefab, otherPlayer.position, Quaternion.LookRotation(otherPlayer.up, -otherPlayer.forward));

        otherPlayer.position = newPosition;
        otherPlayer.rotation = newRotation;

        if (networkManager.multiPlayerController.followingOtherPlayer)
            cameraTrans.parent = null;
        else
            Instantiate(teleportEffectPrefab, otherPlayer.position, Quaternion.LookRotation(otherPlayer.up, -otherPlayer.forward));
    }
}
