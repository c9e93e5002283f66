/*
 * Drives a pooled cone. It is placed on a spawn point, pulled toward that point's down side by its
 * own constant acceleration, and plays a sound on hard impacts. Its velocity is stored while the
 * game is paused and restored afterwards.
 */
using UnityEngine;

public class ConeControl : MonoBehaviour
{
    private bool gamePause;
    private Vector3 accelerationGravity = Vector3.down, velocityPause = Vector3.zero;

    //*************************************

    // Инициализация необходимого
    private void Awake()
    {
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
    }

    //*************************************

    private void FixedUpdate()
    {
        // This custom gravity stands in for the built-in one. It is skipped while paused, when the
        // body is kinematic anyway.
        if (!gamePause)
            rigidbody.AddForce(accelerationGravity, ForceMode.Acceleration);
    }

    //*************************************

    // Позиционирует конус в точке
    public void PositionateTheCone(Transform conePoint)
    {
        // The cone is placed 2 units above the point along its up axis with a random yaw. Velocity
        // is cleared so a reused cone drops any motion from earlier, and gravity is aligned with
        // the point at 30 units/s².
        transform.position = conePoint.position + conePoint.up * 2f;
        transform.rotation = conePoint.rotation;
        transform.Rotate(0f, Random.Range(0f, 360f), 0f);
        rigidbody.velocity = Vector3.zero;
        accelerationGravity = conePoint.up * -30f;
    }

    //*************************************

    // - При столкновении
    private void OnCollisionEnter(Collision collision)
    {
        if (audio && collision.relativeVelocity.magnitude > 20f)
            audio.Play();
    }

    //*************************************

    // - Когда игра паузится
    public void GamePaused()
    {
        gamePause = true;
        // The velocity is saved before the body goes kinematic so that GameContinue can give it
        // back.
        velocityPause = rigidbody.velocity;
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
    }

    // Когда игра продолжается
    public void GameContinue()
    {
        gamePause = false;
        rigidbody.isKinematic = false;
        rigidbody.velocity = velocityPause;
    }
}
