/*
 * Tracks the car's health from 0 to 100 and drives the damage feedback around it. GetDamage and
 * Repair clamp the level, update the UI bar through SetLevelhealth and then call SetSmoke. Below
 * 50, SetSmoke spawns smoke and sparks and schedules StopEngine, which re-invokes itself with
 * spark bursts and short braking until health is back at 50. Hits also flash a pain overlay that
 * FadePain fades out, and reaching 0 starts FullDamage, which ends the run once the car stands
 * still. A shared pause flag gates damage, repair and StopEngine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HealthControl : MonoBehaviour
{
    public Image healthLevelUI;
    public Image damageVisualPain;

    public GameObject sparksPrefab;
    public GameObject smokePrefab;

    public GameController gameController;
    public Speedometer speedometer;
    public Wheel wheelScript;

    private bool gamePause;
    private bool dying;
    /// <summary>
    /// Guards against queuing a second StopEngine chain; StopEngine clears it once health is back
    /// at 50 or more.
    /// </summary>
    private bool stopEngineInvoked;

    private float level = 100;
    public float Level
    {
        get { return level; }
    }
    public bool IsDead
    {
        get { return level <= 0; }
    }
    private bool effectsActivated = true;

    /// <summary>
    /// sparksGO doubles as the marker for whether the effect objects exist; smokeL and smokeR are
    /// created and destroyed together with it.
    /// </summary>
    GameObject sparksGO;
    GameObject smokeR;
    GameObject smokeL;

    public void EffectsActivated(bool activate)
    {
        effectsActivated = activate;
        if (activate && smokeR != null)
        {
            smokeL.particleSystem.emissionRate = smokeR.particleSystem.emissionRate = 0;
        }
        else if (!activate && smokeR != null)
        {
            smokeL.particleSystem.emissionRate = smokeR.particleSystem.emissionRate = 0;
        }
    }
    void Update()
    {
        if (sparksGO != null && effectsActivated == true)
        {
            if (level < 50)
            {
                // Emission grows with speed and caps at 20: at speed 10 it is 5 + 5 = 10, and from
                // speed 30 upward it is 5 + 15.
                smokeL.particleSystem.emissionRate = smokeR.particleSystem.emissionRate = 5 + Mathf.Min(.5f * speedometer.CurrentSpeed, 15);
            }
            // Faster cars get shorter-lived smoke: speed 0 gives 1 s, speed 10 gives 0.68 s, and
            // from about 28 upward it floors at 0.1 s.
            smokeL.particleSystem.startLifetime = smokeR.particleSystem.startLifetime = Mathf.Max(1 - .032f * speedometer.CurrentSpeed, .1f);
        }
    }

    public void GetDamage(float percentuage, bool strong = false)
    {
        if (gamePause)
        {
            return;
        }

        SetLevelhealth(Mathf.Max(level - percentuage, 0));

        // A flash starts only while the overlay is nearly faded, so rapid hits do not keep
        // resetting it to full.
        if (damageVisualPain.color.a < .2f)
        {
            if (strong)
            {
                damageVisualPain.color = new Color(1, 1, 1, 1);
            }
            else
            {
                damageVisualPain.color = new Color(1, 1, 1, 0.5f);
            }

            StopCoroutine("FadePain");
            StartCoroutine("FadePain");
        }

        if (level == 0 && !dying)
        {
            dying = true;
            StopCoroutine("FullDamage");
            StartCoroutine("FullDamage");
        }

        SetSmoke();
    }

    void SetSmoke()
    {
        if (level < 50)
        {
            if (sparksGO == null)
            {
                smokeR = Instantiate(smokePrefab) as GameObject;
                smokeL = Instantiate(smokePrefab) as GameObject;
                sparksGO = Instantiate(sparksPrefab) as GameObject;
                sparksGO.transform.parent = smokeR.transform.parent = smokeL.transform.parent = gameObject.transform;
                smokeL.transform.localPosition = new Vector3(-.73f, 0, 0);
                smokeR.transform.localPosition = new Vector3(.73f, 0, 0);
                smokeL.transform.localRotation = Quaternion.Euler(0, 0, 0);
                smokeR.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            // Alpha rises as health falls: level 40 gives 1 - 30 * .016 = 0.52, and level 10 gives
            // 1.
            Color color = new Color(1, 1, 1, 1 - (level - 10) * .016f);
            smokeL.particleSystem.startColor = smokeR.particleSystem.startColor = color;

            if (!stopEngineInvoked)
            {
                // The delay scales with health, e.g. level 40 waits 4 to 8 seconds and level 5
                // waits 1 to 2 seconds.
                Invoke("StopEngine", Random.Range(Mathf.Max(1, level * .1f), Mathf.Max(2, level * .2f)));
                stopEngineInvoked = true;
            }
        }
        else if (sparksGO != null)
        {
            smokeL.particleSystem.emissionRate = smokeR.particleSystem.emissionRate = 0;
            // DestroyEffects checks the level again, so a drop below 50 within this second keeps
            // the objects.
            Invoke("DestroyEffects", 1);
        }
    }
    void DestroyEffects()
    {
        if (level >= 50)
        {
            Destroy(sparksGO);
            Destroy(smokeL);
            Destroy(smokeR);
        }
    }
    void StopEngine()
    {
        if (gamePause || !effectsActivated)
        {
            // While paused or with effects off, the chain only reschedules itself, so it carries
            // on later without a new SetSmoke call.
            Invoke("StopEngine", Random.Range(Mathf.Max(1, level * .1f), Mathf.Max(2, level * .2f)));
            return;
        }
        if (level < 50)
        {
            wheelScript.brakeSpeedTimer = .15f;
            sparksGO.particleEmitter.Emit(18);
            int rand = Random.Range(0, 2) == 1 ? 1 : -1;
            sparksGO.transform.localPosition = new Vector3(.7f * rand, Random.Range(-.3f, .5f), Random.Range(.3f, -.5f));
            sparksGO.transform.localRotation = Quaternion.Euler(0, 90f * rand, 0);
            if (sparksGO.audio)
            {
                sparksGO.audio.Play();
            }
			
            Invoke("StopEngine", Random.Range(Mathf.Max(1, level * .1f), Mathf.Max(2, level * .2f)));
        }
        else
        {
            stopEngineInvoked = false;
        }
    }

    IEnumerator FadePain()
    {
        damageVisualPain.enabled = true;

        yield return 0;

        // Alpha drops by one per second of frame time, so a strong hit at alpha 1 fades in about a
        // second and a weak one in half that.
        while (damageVisualPain.color.a >= 0)
        {
            damageVisualPain.color = new Color(1, 1, 1, damageVisualPain.color.a - Time.deltaTime);
            yield return 0;
        }

        damageVisualPain.enabled = false;
    }

    IEnumerator FullDamage()
    {
        float timer = .8f;
        // The 0.8 s countdown runs only while unpaused and restarts whenever the wheel has any
        // forward velocity, so the car must sit still for 0.8 s.
        while (timer > 0)
        {
            if (!gameController.GamePaused)
            {
                timer -= Time.deltaTime;
            }
            if (wheelScript.RealForwardVelocity != 0)
            {
                timer = .8f;
            }
            yield return new WaitForEndOfFrame();
        }

        if (level == 0)
        {
            gameController.SetGameState(GlobalVariables.GameStates.Dashboard);
        }
        else
        {
            dying = false;
        }
    }

    public void Repair(float percentuage)
    {
        if (gamePause)
        {
            return;
        }

        SetLevelhealth(Mathf.Min(level + percentuage, 100));

        SetSmoke();
    }

    void SetLevelhealth(float value)
    {
        level = value;
        // Full health of 100 fills the bar to 0.92, and 50 fills it to 0.46.
        healthLevelUI.fillAmount = value * .0092f;
    }

    public void StopAudioEffects()
    {
        if (sparksGO && sparksGO.audio)
        {
            sparksGO.audio.volume = 0;
        }
    }

    public void GamePaused()
    {
        if (smokeR != null)
        {
            smokeR.particleSystem.Pause();
            smokeL.particleSystem.Pause();
        }

        gamePause = true;
    }

    public void GameContinue()
    {
        gamePause = false;
        if (smokeR != null)
        {
            smokeR.particleSystem.Play();
            smokeL.particleSystem.Play();
        }
    }
}
