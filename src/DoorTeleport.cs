/*
 * Controls a door's wormhole object and emissive texture. With secondsOff at zero the wormhole
 * stays on. Otherwise it alternates, on for secondsOn and off for secondsOff, through chained
 * Invoke calls that start in a random phase.
 */
using UnityEngine;

public class DoorTeleport : MonoBehaviour
{
    public GameObject wormhole;
    public Texture emissiveOn, emissiveOff, emissiveYellow;
    public float secondsOn = 2f, secondsOff = 1f;
    public Transform teleportPoint;

    //*************************************

    private void Awake()
    {
    }

    //*************************************

    private void OnEnable()
    {
        if (secondsOff == 0f)
        {
            wormhole.SetActive(true);
            renderer.material.SetTexture("_Emissive", emissiveOn);
        }
        else
        {
            // Pending Invokes are cancelled first so that repeated enables don't run two
            // alternation chains at once.
            CancelInvoke();
            if (Random.Range(0, 2) == 1)
            {
                StartTeleport();
            }
            else
            {
                StopTeleport();
            }
        }
    }

    //*************************************

    private void StartTeleport()
    {
        wormhole.SetActive(true);
        renderer.material.SetTexture("_Emissive", emissiveYellow);
        if (secondsOff > 0f)
            Invoke("StopTeleport", secondsOn);
    }

    //*************************************

    private void StopTeleport()
    {
        wormhole.SetActive(false);
        renderer.material.SetTexture("_Emissive", emissiveOff);
        Invoke("StartTeleport", secondsOff);
    }
}
