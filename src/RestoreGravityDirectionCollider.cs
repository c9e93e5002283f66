/*
 * Whenever the Player-tagged object touches, rests on or leaves this collider, the player's Wheel
 * takes this object's forward and up axes as its gravity direction.
 */
using UnityEngine;

public class RestoreGravityDirectionCollider : MonoBehaviour
{
    Wheel wheelScript;

    /// <summary>
    /// Assumes a Player-tagged object with a Wheel exists when this awakes.
    /// </summary>
    void Awake()
    {
        wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
    }
    void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.collider.CompareTag(TagNames.Player))
        {
            SetGravity();
        }
    }
    void OnCollisionStay(Collision collisionInfo)
    {
        if (collisionInfo.collider.CompareTag(TagNames.Player))
        {
            SetGravity();
        }
    }
    void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.collider.CompareTag(TagNames.Player))
        {
            SetGravity();
        }
    }

    void SetGravity()
    {
        wheelScript.ForceGravityDirection(transform.forward, transform.up);
    }
}
