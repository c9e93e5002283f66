/*
 * Teleports the player when it stays in or leaves the portal trigger, with a half-second cooldown,
 * and counts each use on the portal's PortalSettings.
 */
using UnityEngine;

public class PortalTeleport : MonoBehaviour
{
    public PortalSettings myselfPortalSetting;
    private float timeTeleport;
    private TeleportWheel wheelTeleport;

    //*************************************

    private void Awake()
    {
        wheelTeleport = GameObject.FindWithTag(TagNames.Player).GetComponent<TeleportWheel>();
    }

    //*************************************

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            TeleportPlayer();
        }
    }

    //*************************************

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            TeleportPlayer();
        }
    }

    //*************************************

    // Телепортировать
    private void TeleportPlayer()
    {
        // Both callbacks can fire many times per crossing; the cooldown keeps one crossing from
        // teleporting twice. Since timeTeleport starts at 0, nothing happens in the first half
        // second of play.
        if (Time.time - timeTeleport < 0.5f)
        {
            return;
        }
        timeTeleport = Time.time;
        myselfPortalSetting.numberPortalUsed++;
        // Without a teleportPoint the wheel's own Teleport is used; otherwise the wheel is moved
        // to the point and keeps its speed.
        if (myselfPortalSetting.teleportPoint == null)
            wheelTeleport.Teleport();
        else
            wheelTeleport.TeleportPositionWithSpeed(myselfPortalSetting.teleportPoint);
    }
}
