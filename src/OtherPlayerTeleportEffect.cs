/*
 * Grows and fades a spawned teleport effect, then removes it once its sound has finished.
 */
using UnityEngine;
using PreviewLabs;

public class OtherPlayerTeleportEffect : MonoBehaviour
{
    private Color myColor = new Color(1f, 1f, 1f, 1f);

    void Awake()
    {
        transform.localScale = Vector3.one * 0.2f;
        audio.volume = PreviewLabs.PlayerPrefs.GetFloat("SFXVolume", 1f);
        if(audio.volume > 0)
            audio.Play();
        renderer.material.SetColor("_EmissiveColor", myColor);
    }
    void Update()
    {
        if (transform.localScale.x < 10f)
        {
            myColor.a -= 1.5f * Time.deltaTime;
            // Scale follows the fading alpha: at alpha 0.4 it is 6, and it reaches 10 when alpha
            // hits 0, about 0.67 s after spawning.
            transform.localScale = Vector3.one * (1f - myColor.a) * 10f;
            renderer.material.SetColor("_EmissiveColor", myColor);
        }
        else if (!audio.isPlaying)
            Destroy(gameObject);
    }
}
