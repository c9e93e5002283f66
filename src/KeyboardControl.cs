/*
 * Maps keyboard input onto the player's wheel. The vertical axis above 0.1 turns speed on and the
 * horizontal axis becomes the direction. The m and n keys press and release the fire and manual
 * gadgets through JoypadControl, which ignores them while no gadget is loaded.
 */
using UnityEngine;

public class KeyboardControl : MonoBehaviour
{
    private Wheel wheelScript;
    public JoypadControl joypadControl;
    private bool keysEnabled = true;

    //******************************************

    // Инициализация необходимого
    private void Awake()
    {
        Destroy(gameObject);
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
        wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
    }

    //******************************************

    // Юпдейт управления
    private void Update()
    {
        // While paused nothing is updated, so the wheel keeps the last speed and direction set
        // here.
        if (!keysEnabled)
            return;
        if (Input.GetAxis("Vertical") > 0.1)
        {
            wheelScript.speed = true;
        }
        else
        {
            wheelScript.speed = false;
        }
        wheelScript.direction = Input.GetAxis("Horizontal");
        
        // Key-down and key-up are handled separately, so a gadget stays held for as long as its
        // key is.
        if (Input.GetKeyDown("m"))
            joypadControl.FireGadgetActivateButton();
        if (Input.GetKeyUp("m"))
            joypadControl.FireGadgetDeactivateButton();
        if (Input.GetKeyDown("n"))
            joypadControl.ManualGadgetActivateButton();
        if (Input.GetKeyUp("n"))
            joypadControl.ManualGadgetDeactivateButton();
    }

    //******************************************

    // - Когда игра паузится
    public void GamePaused() { keysEnabled = false; }

    // Когда игра продолжается
    public void GameContinue() { keysEnabled = true; }
}
