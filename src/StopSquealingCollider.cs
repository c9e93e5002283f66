/*
 * While the player's collider touches this one, keeps the Wheel's stopSquealing value topped up at
 * 0.5; the loop stops at the first contact with the player.
 */
using UnityEngine;

public class StopSquealingCollider : MonoBehaviour
{
    Wheel wheelScript;

    void Awake()
    {
        wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            if (contact.otherCollider.CompareTag(TagNames.Player))
            {
                wheelScript.stopSquealing = 0.5f;
                return;
            }
        }
        return;
    }
}
