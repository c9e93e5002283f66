/*
 * Sweeps the emissive texture's vertical offset from -1 to 1 over half a second (timer * 4 - 1),
 * then holds it at -1 until any audio has finished, resets the timer and deactivates itself.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour
{

    private float timer;

    void Update()
    {
        if (timer > 0.5f)
        {
            renderer.material.SetTextureOffset("_Emissive", new Vector2(0, -1));

            if (!audio || !audio.isPlaying)
            {
                timer = 0;
                gameObject.SetActive(false);
            }
        }
        else
        {
            timer += Time.deltaTime;
            renderer.material.SetTextureOffset("_Emissive", new Vector2(0, timer * 4 - 1));
        }
    }
}
