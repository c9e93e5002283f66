/*
 * While enabled, every 0.1 seconds places a radar marker for the other player relative to the
 * local player's position and facing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerRadar : MonoBehaviour
{
    public RectTransform playerRect;
    public Image playerImage;
    private Transform playerTrans;
    private Transform otherPlayerTrans;


    void Awake()
    {
        playerTrans = GameObject.FindWithTag(TagNames.Player).transform;
        otherPlayerTrans = GameObject.FindWithTag(TagNames.OtherPlayer).transform;
    }

    void OnEnable()
    {
        InvokeRepeating("UpdateRadar", 0.0f, 0.1f);
    }


    void UpdateRadar()
    {
        if (otherPlayerTrans)
        {
            // A local-space offset puts x to the right and z forward, so the radar turns with the
            // player.
            Vector3 dif = playerTrans.InverseTransformPoint(otherPlayerTrans.position);
            // Distance is capped at 250 and scaled by 0.18, so the marker stays within 45 of the
            // center; e.g. 500 forward lands at 45.
            playerRect.localPosition = Vector2.ClampMagnitude(new Vector2(dif.x, dif.z), 250) * 0.18f;

            // White means more than 5 units of height apart; red means roughly level.
            if(Mathf.Abs(dif.y) > 5)
                playerImage.color = Color.white;
            else playerImage.color = Color.red;
        }
        else playerRect.localPosition = Vector3.zero;

    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
