/*
 * Trigger inside a door that moves the player. For a blinking door (secondsOff above zero) the
 * player must stay inside for over a second of unpaused time; effects then start, the wheel is
 * flagged as teleported, and a second later it is moved without effects. Entering any other door
 * teleports at once, keeping speed. The target is the door's teleportPoint, or the wheel's default
 * teleport when none is set.
 */
using UnityEngine;

public class DoorTeleportWormhole : MonoBehaviour
{
    public DoorTeleport myselfPortalSetting;
    private TeleportWheel wheelTeleport;
    private Wheel wheelControl;
    private TeleportEffects teleportEffects;
    private float timer = 0f;
    private bool gamePause = false;
    private bool teleportDone;

    //*************************************

    private void Awake()
    {
        wheelTeleport = GameObject.FindWithTag(TagNames.Player).GetComponent<TeleportWheel>();
        wheelControl = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
        teleportEffects = GameObject.FindWithTag(TagNames.TeleportEffect).GetComponent<TeleportEffects>();
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
    }

    //*************************************

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            if (myselfPortalSetting.secondsOff > 0f)
            {
                // Entering restarts the one-second wait and allows a new teleport.
                timer = 0f;
                teleportDone = false;
            }
            else
            {
                Teleport();
            }
        }
    }

    //*************************************

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(TagNames.Player) && !gamePause && !teleportDone)
        {
            timer += Time.deltaTime;
            // Once triggered, teleportDone blocks repeats during the one-second wait for
            // TeleportSlow.
            if (timer > 1f)
            {
                teleportEffects.StartEffects();
                wheelControl.SetWheelTeleported(true);
                teleportDone = true;
                Invoke("TeleportSlow", 1f);
            }
        }
    }

    //*************************************

    private void Teleport()
    {
        if (myselfPortalSetting.teleportPoint == null)
            wheelTeleport.Teleport();
        else
            wheelTeleport.TeleportPositionWithSpeed(myselfPortalSetting.teleportPoint);
    }

    //*************************************

    private void TeleportSlow()
    {
        if (myselfPortalSetting.teleportPoint == null)
            wheelTeleport.TeleportWithoutEffects();
        else
            wheelTeleport.TeleportPosition(myselfPortalSetting.teleportPoint);
        // Clearing both flags after the move lets the door be used again.
        wheelControl.SetWheelTeleported(false);
        teleportDone = false;
    }

    //*************************************

    // - Когда игра паузится
    public void GamePaused() { gamePause = true; }

    // Когда игра продолжается
    public void GameContinue() { gamePause = false; }
}
