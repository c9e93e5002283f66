/*
 * A lift pad that moves the player to teleportPoint. Entering lights the pad. After more than 1.25
 * s of unpaused time inside with the wheel visible, it starts the teleport effects, flags the
 * wheel, darkens the pad, shows the showWhenTeleported objects, and moves the wheel a second
 * later. Leaving darkens the pad, and disabling hides the shown objects again.
 */
using UnityEngine;

public class LiftTeleport : MonoBehaviour
{
    public Texture textureBaseOn;
    public Transform teleportPoint;
    public GameObject[] showWhenTeleported;
    private float timerLift = 0f;
    private Wheel wheelControl;
    private TeleportWheel wheelTeleport;
    private TeleportEffects teleportEffects;
    private bool teleportDone = false, gamePause = false;

    //*************************************

    private void Awake()
    {
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
        wheelControl = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
        wheelTeleport = GameObject.FindWithTag(TagNames.Player).GetComponent<TeleportWheel>();
        teleportEffects = GameObject.FindWithTag(TagNames.TeleportEffect).GetComponent<TeleportEffects>();
    }

    //*************************************

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            renderer.material.SetTexture("_Emissive", textureBaseOn);
            // Each entry restarts the wait from zero.
            timerLift = 0f;
            teleportDone = false;
        }
    }

    //*************************************

    private void OnTriggerStay(Collider other)
    {
        // The timer stops, rather than resets, while the game is paused or the wheel is invisible.
        if (other.CompareTag(TagNames.Player) && !gamePause && !wheelControl.WheelInvisible)
        {
            timerLift += Time.deltaTime;
            // teleportDone makes the pad fire only once per wait; the timer keeps running but
            // can't retrigger until Teleport clears the flag.
            if (timerLift > 1.25f && !teleportDone)
            {
                teleportEffects.StartEffects();
                wheelControl.SetWheelTeleported(true);
                renderer.material.SetTexture("_Emissive", null);
                teleportDone = true;
                Invoke("Teleport", 1f);
                if (showWhenTeleported.Length > 0)
                    for (int i = 0; i < showWhenTeleported.Length; i++)
                        showWhenTeleported[i].SetActive(true);
            }
        }
    }

    //*************************************

    private void Teleport()
    {
        wheelTeleport.TeleportPosition(teleportPoint);
        wheelControl.SetWheelTeleported(false);
        // The timer and flag are reset so that the pad can trigger again only after another full
        // wait.
        timerLift = 0f;
        teleportDone = false;
    }

    //*************************************

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            renderer.material.SetTexture("_Emissive", null);
        }
    }

    //*************************************

    private void OnEnable()
    {
        // A re-enabled lift starts dark and idle, whatever state it was in when disabled.
        renderer.material.SetTexture("_Emissive", null);
        timerLift = 0f;
        teleportDone = false;
    }

    //*************************************

    private void OnDisable()
    {
        // Objects shown by a teleport are hidden again whenever the lift is disabled.
        if (showWhenTeleported.Length > 0)
            for (int i = 0; i < showWhenTeleported.Length; i++)
                showWhenTeleported[i].SetActive(false);
    }

    // - Когда игра паузится
    public void GamePaused() { gamePause = true; }

    // Когда игра продолжается
    public void GameContinue() { gamePause = false; }
}
