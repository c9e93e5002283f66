/*
 * Freezes every animation state of this object while the game is paused and resumes them at normal
 * speed afterwards, registering for both notifications in Awake; EndoOfAnimation deactivates the
 * object.
 */
using UnityEngine;

public class LimitSpeedEnergy : MonoBehaviour
{
    private void Awake()
    {
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
    }

    public void EndoOfAnimation()
    {
        gameObject.SetActive(false);
    }

    /// NOTIFICATIONS ///
    public void GamePaused()
    {
        foreach (AnimationState state in animation)
        {
            state.speed = 0;
        }
    }

    public void GameContinue()
    {
        foreach (AnimationState state in animation)
        {
            state.speed = 1;
        }
    }
}
