/*
 * Keeps forcing the player's Wheel onto this object's forward and up axes on every physics step
 * the player stays inside the trigger.
 */
using UnityEngine;

public class RestoreGravityDirectionTrigger : MonoBehaviour
{
    Wheel wheelScript;

    void Awake()
    {
        wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
        {
            wheelScript.ForceGravityDirection(transform.forward, transform.up);
        }
    }
}
