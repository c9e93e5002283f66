/*
 * Opens the game's store listing page when touched, so the player can rate it.
 */
using UnityEngine;

public class Rate : MonoBehaviour {
    public void OnClickTouch()
    {
        Application.OpenURL("market://details?id=com.studio.speedywheel");
    }
}
