/*
 * Moves the player's car to a track exit while keeping its momentum. Teleport runs TeleportSteps,
 * which spreads the switch over several frames: it raises the teleport event, picks a random exit,
 * changes the weather, swaps the visible track group and finally relocates the car.
 * TeleportWithoutEffects does the same in one call, and TeleportGadget returns to the last exit
 * with or without speed. Every path ends in TeleportPosition, which resets wheel state and
 * notifies the multiplayer controller if one is set.
 */
using UnityEngine;
using System.Collections;

public class TeleportWheel : MonoBehaviour
{
    public MultiPlayerController multiPlayerController;

    TeleportEffects teleportEffects;
    TracksController tracksController;
    WeatherController weatherController;
    Wheel wheelScript;
    DontGoThroughThings collisionControl;

    void Awake()
    {
        wheelScript = gameObject.GetComponent<Wheel>();
        collisionControl = gameObject.GetComponent<DontGoThroughThings>();
        GameObject controller = GameObject.FindWithTag(TagNames.GameController);
        tracksController = controller.GetComponent<TracksController>();
        weatherController = controller.GetComponent<WeatherController>();
        teleportEffects = GameObject.FindWithTag(TagNames.TeleportEffect).GetComponent<TeleportEffects>();
    }

    public void Teleport()
    {
        teleportEffects.StartEffects();
        StartCoroutine(TeleportSteps());
    }

    IEnumerator TeleportSteps()
    {
        yield return 0;
        EventManager.Teleporting();
        // The velocity is captured before the frame waits, in the car's local axes, so it can be
        // replayed along the exit's orientation.
        Vector3 currentVelocity = rigidbody.velocity;
        Vector3 currentVelocityLocal = transform.InverseTransformDirection(currentVelocity);
        yield return 0;
        GameObject newExit = tracksController.GetRandomExit();
        weatherController.ChangeRandom();
        yield return 0;
        tracksController.ShowNewGoupAndHideOld(newExit.name);
        yield return 0;
        // Cancels the world velocity of this frame before moving, then re-applies the captured one
        // relative to the exit's orientation.
        rigidbody.AddForce(-rigidbody.velocity, ForceMode.VelocityChange);
        TeleportPosition(newExit.transform);
        if (wheelScript.trailControl.gameObject.activeSelf)
        {
            wheelScript.trailControl.Teleporting();
        }
        // Because the car has already been rotated, a local velocity of 30 forward comes out as 30
        // along the exit's forward axis.
        rigidbody.AddRelativeForce(currentVelocityLocal, ForceMode.VelocityChange);
    }

    public void TeleportWithoutEffects()
    {
        EventManager.Teleporting();
        GameObject newExit = tracksController.GetRandomExit();
        weatherController.ChangeRandom();
        tracksController.ShowNewGoupAndHideOld(newExit.name);
        TeleportPosition(newExit.transform);
    }

    public void TeleportGadget(bool withSpeed)
    {
        GameObject newExit = tracksController.GetLastExit();
        if (withSpeed)
        {
            TeleportPositionWithSpeed(newExit.transform);
        }
        else
        {
            teleportEffects.StartEffects();
            TeleportPosition(newExit.transform);
            // Without speed, the car arrives at rest.
            rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Moves the car to the incoming transform position
    /// </summary>
    public void TeleportPosition(Transform teleportTrans)
    {
        wheelScript.targetRotation = Quaternion.LookRotation(teleportTrans.forward, teleportTrans.up);
        wheelScript.teleporting = true;
        // Parenting the camera to the car for the move carries it along with the jump at its
        // current offset, and it is detached again afterwards.
        wheelScript.cameraControl.transform.parent = transform;
        transform.position = teleportTrans.position;

        transform.rotation = teleportTrans.rotation;
        wheelScript.cameraControl.transform.parent = null;
        wheelScript.timerOffRoad = 0;
        wheelScript.playSquealing = 0;

        collisionControl.WheelIsBeenMoved();
        if (multiPlayerController != null)
        {
            multiPlayerController.MyPlayerGotATeleport(transform.position, transform.rotation);
        }
    }

    public void TeleportPositionWithSpeed(Transform teleportTrans)
    {
        teleportEffects.StartEffects();
        Vector3 currentVelocity = rigidbody.velocity;
        Vector3 currentVelocityLocal = transform.InverseTransformDirection(currentVelocity);
        // The same cancel-and-replay as in TeleportSteps, done within one call and without frame
        // waits.
        rigidbody.AddForce(-currentVelocity, ForceMode.VelocityChange);
        TeleportPosition(teleportTrans);
        rigidbody.AddRelativeForce(currentVelocityLocal, ForceMode.VelocityChange);
    }
}
