using UnityEngine;

/// <summary>
/// Control the opening and closing of the door of the wheel
/// </summary>
public class MultiplayerWheelDoorsControl : MonoBehaviour
{
    public AudioClip openDoors;
    public AudioClip closeDoors;

    /// <summary>
    /// The requested state; doorState is the animation's actual state and may lag behind it.
    /// </summary>
    private bool doorsOpened;

    private WheelDoorsControl.DoorStates doorState = WheelDoorsControl.DoorStates.Closed;

    private Animator myAnim;

    void Awake()
    {
        myAnim = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Get the current state of the door: opened, opening, closed or closing.
    /// </summary>
    public WheelDoorsControl.DoorStates DoorState
    {
        get { return doorState; }
    }

    /// <summary>
    /// If true, open the door, else close it
    /// </summary>
    public bool OpenDoors
    {
        set
        {
            // A request made while the doors are moving only updates doorsOpened; Opened or Closed
            // then decides whether to stop or run the animation on.
            if (value != doorsOpened)
            {
                doorsOpened = value;

                if (doorState == WheelDoorsControl.DoorStates.Closed && doorsOpened)
                {
                    myAnim.enabled = true;
                    doorState = WheelDoorsControl.DoorStates.Opening;
                    if (audio)
                    {
                        audio.clip = openDoors;
                        audio.Play();
                    }
                }
                else if (doorState == WheelDoorsControl.DoorStates.Opened && !doorsOpened)
                {
                    myAnim.enabled = true;
                    doorState = WheelDoorsControl.DoorStates.Closing;
                    if (audio)
                    {
                        audio.clip = closeDoors;
                        audio.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// This function is called when the doors are arrived in their open position.
    /// </summary>
    private void Opened()
    {
        // If a close was requested during opening, the animator stays enabled and the closing sound
        // plays so the doors go straight on to close.
        if (doorsOpened)
        {
            myAnim.enabled = false;
            doorState = WheelDoorsControl.DoorStates.Opened;
        }
        else
        {
            doorState = WheelDoorsControl.DoorStates.Closing;
            if(audio)
            {
                audio.clip = closeDoors;
                audio.Play();
            }
        }
    }

    /// <summary>
    /// This function is called when the doors are arrived in their closed position.
    /// </summary>
    private void Closed()
    {
        // If an open was requested during closing, the animator keeps running instead of stopping
        // at the closed position.
        if (!doorsOpened)
        {
            myAnim.enabled = false;
            doorState = WheelDoorsControl.DoorStates.Closed;
        }
        else
        {
            doorState = WheelDoorsControl.DoorStates.Opening;
            if (audio)
            {
                audio.clip = openDoors;
                audio.Play();
            }
        }
    }
}
