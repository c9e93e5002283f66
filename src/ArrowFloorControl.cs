/*
 * Loops an arrow animation: the object waits hidden, then appears and slides from backwardPoint
 * units behind its placed position forward to that position, then hides and waits again.
 * awakeDelay only lengthens the first wait after Awake or enable.
 */
using UnityEngine;

public class ArrowFloorControl : MonoBehaviour
{
    public float backwardPoint = 5f, speed = 1f, startDelay = 1f;
    public float awakeDelay;
    private Vector3 startPosition, endPosition;
    private float timer;

    //******************************

    private void Awake()
    {
        endPosition = transform.position;
        startPosition = transform.position - transform.forward * backwardPoint;
        renderer.enabled = false;
        timer = -startDelay - awakeDelay;
    }

    //******************************

    private void OnEnable()
    {
        renderer.enabled = false;
        timer = -startDelay - awakeDelay;
    }

    //******************************

    private void Update()
    {
        // The timer is negative while waiting and counts up in real time; once positive it grows
        // at speed, so with startDelay 1 and speed 2 the arrow hides for one second, then slides
        // for half a second.
        if (timer > 1f)
        {
            timer = -startDelay;
            renderer.enabled = false;
        }
        else if (timer > 0f)
        {
            timer += Time.deltaTime * speed;
            renderer.enabled = true;
            transform.position = Vector3.Lerp(startPosition, endPosition, timer);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
