/*
 * A full-screen teleport flash. StartEffects plays the sound, shows the Image at full alpha and
 * starts a coroutine that fades the image each frame, then disables it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TeleportEffects : MonoBehaviour
{
    private float alphaTimer;
    private Image myImage;

    //*****************************************

    // Инициализация необходимого
    private void Awake()
    {
        myImage = gameObject.GetComponent<Image>();
    }

    //*****************************************

    public void StartEffects()
    {
        if (audio)
            audio.Play();
        myImage.enabled = true;
        // Alpha and its timer are reset, and a running fade stopped, so a new start restarts the
        // flash at full brightness.
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 1f);
        alphaTimer = 0f;
        StopAllCoroutines();
        StartCoroutine(FadingScreen());
    }

    //*****************************************
    
    // Эфекты телепорта
    private IEnumerator FadingScreen()
    {
        // The first frame stays fully opaque.
        yield return new WaitForEndOfFrame();

        while (myImage.enabled)
        {
            yield return new WaitForEndOfFrame();
            
            float alphaColor = Mathf.Lerp(1f, 0f, alphaTimer);
            myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alphaColor);
            // alphaTimer grows by 3 per second, so the fade takes about a third of a second. The
            // alpha shown lags one frame behind the timer.
            alphaTimer += Time.deltaTime * 3f;

            if (myImage.color.a < 0.01f)
            {
                // Disabling the image ends the loop and with it the coroutine.
                myImage.enabled = false;
                alphaTimer = 0f;
            }
        }
    }
}
