/*
 * Settings and motion for a portal. PortalTeleport counts each use in numberPortalUsed. On each
 * enable, once the count reaches enableTurningAfter the portal spins about its up axis, and once
 * it reaches enableSlidingAfter it slides back and forth along its right axis between
 * positionXStart and positionXEnd. Both speeds grow with the speedometer distance, and both
 * motions stop while paused.
 */
using UnityEngine;

public class PortalSettings : MonoBehaviour
{
    public int enableTurningAfter = 1000, enableSlidingAfter = 1000;
    [System.NonSerialized]
    public int numberPortalUsed;
    public float positionXStart = -10f, positionXEnd = 10f;
    public Transform teleportPoint;
    private Speedometer speedometer;
    private float slidingTimer = 0.5f, slidingDeltaTimer;
    private Vector3 positionStart;
    private Vector3 positionEnd;
    private bool enableSliding, gamePause;
    private float rotationSpeed;

    //****************************************

    // Инициализация необходимого
    private void Awake()
    {
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
        speedometer = GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
        // The end points are fixed in world space at Awake, so later spinning doesn't turn the
        // slide track.
        positionStart = transform.position + transform.right * positionXStart;
        positionEnd = transform.position + transform.right * positionXEnd;
    }

    //*******************************************

    // Апдейт
    private void Update()
    {
        if (gamePause)
            return;
        if (enableSliding)
        {
            slidingTimer += slidingDeltaTimer * Time.deltaTime;
            // PingPong keeps the lerp factor bouncing between 0 and 1 as the timer grows.
            transform.position = Vector3.Lerp(positionStart, positionEnd, Mathf.PingPong(slidingTimer, 1f));
        }
        if (rotationSpeed != 0f)
            transform.Rotate(0f, rotationSpeed * Time.deltaTime, 0f, Space.Self);
    }

    //*************************************

    // Когда включены
    private void OnEnable()
    {
        if (numberPortalUsed >= enableTurningAfter)
        {
            // Degrees per second start at 12 and grow by 0.012 per distance unit, repeating every
            // 9000 units, with a random sign. Example: distance 1000 gives 24, and distance 8999
            // gives about 120.
            rotationSpeed = ((speedometer.GetDistance % 9000f) * 0.012f + 12f) * (Random.Range(0, 2) == 1 ? 1f : -1f);
        }
        if (numberPortalUsed >= enableSlidingAfter)
        {
            enableSliding = true;
            // Starting at 0.5 puts the portal in the middle of the track.
            slidingTimer = 0.5f;
            // The factor's rate is 0.75 over the track length, times 1 plus a thousandth of the
            // distance bouncing over 0..10000. Example: with the defaults (length 20) and distance
            // 2000, the rate is 0.0375 × 3 = 0.1125 per second, about 8.9 s per end-to-end pass.
            slidingDeltaTimer = 0.75f / (Mathf.Abs(positionXStart) + Mathf.Abs(positionXEnd)) * (1f + Mathf.PingPong(speedometer.GetDistance, 10000f) * 0.001f);
        }
    }

    //****************************************

    // - Когда игра паузится
    public void GamePaused() { gamePause = true; }
    // - Когда игра продолжается
    public void GameContinue() { gamePause = false; }
}
