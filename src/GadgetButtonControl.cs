using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Advanced Control Only: the Button Controls: each button has this script attached.
/// </summary>
public class GadgetButtonControl : MonoBehaviour
{
    public enum ButtonType { Fire, Gadget }
    public enum TankType { Couter, Level, None }

    public bool advanceControlButton;   //if true, this button is for advance controls only
    public ButtonType buttonType;   //the button type: this button is a fire button or a  gadget

    public JoypadControl joypadControl;     //the reference to the JoypadControl
    public Image buttonImage;       //button image: this is the active image: the button has you user can press
    public Image iconImage;         //the icon of the gadget

    public Image levelImage;        //show a bar with the current level of the fuel
    public GameObject levelFrame;   //the frame that container the levelImage
    public Text counter;            //the text that show a number of the item the user has at the time
    public GameObject counterBG;    //the bakgroud sprite of the counter

    private bool buttonEnabled;     //this button is active (display a sprite)
    private TankType tankType = TankType.None;       //Counter if Counter is active, Level if levelImage is active.
    private bool advancedControls;  //this is true when the player is using the advance controls.

    void Awake()
    {
        // Only the buttons for the chosen control scheme are kept; the others remove themselves
        // and their parts.
        if (PreviewLabs.PlayerPrefs.GetBool("AdvancedControls", false) == advanceControlButton)
        {
            //this button is active and it's used by the player
            if (buttonType == ButtonType.Fire)
                joypadControl.fireGadgetButton = this;
            else
                joypadControl.manualGadgetButton = this;
            // Observers are added only for kept buttons, since the others are destroyed.
            NotificationCentre.AddObserver(this, "GameContinue");
            NotificationCentre.AddObserver(this, "GamePaused");
            ButtonVisible(false);   //by default disable the button
        }
        else
        {
            //this button is disable, destroy the content
            Destroy(buttonImage.gameObject);
            Destroy(levelImage.gameObject);
            Destroy(levelFrame);
            Destroy(counter.gameObject);
            Destroy(counterBG);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called by the wheel to setup the button.
    /// </summary>
    /// <param name="iconGadget">the gadget icon.</param>
    /// <param name="newTankType">the button type: Counter, Level or None.</param>
    /// <param name="counterStart">the relative starting value: maybe 100% or 0.</param>
    public void SetUpButton(Sprite iconGadget, TankType newTankType, string counterStart)
    {
        buttonEnabled = true;
        iconImage.overrideSprite = iconGadget;
        tankType = newTankType;
        levelImage.fillAmount = 1f;
        counter.text = counterStart;
        // buttonImage.enabled is false while paused, so the button stays dark until GameContinue.
        if (buttonImage.enabled)
            ButtonVisible(true);
    }

    /// <summary>
    /// Called by the wheel to change the level of the shader when the tankType is Level.
    /// </summary>
    public float LevelAmount
    {
        set { levelImage.fillAmount = value; }
    }
    /// <summary>
    /// Called by the wheel to change the counter number when the tankType is Counter.
    /// </summary>
    public string CounterValue
    {
        set { counter.text = value; }
    }

    /// <summary>
    /// Called by the wheel when the user is missing the matchrial to fire the gadget.
    /// </summary>
    public void HideButton()
    {
        buttonEnabled = false;
        ButtonVisible(false);
    }

    /// <summary>
    /// Display the button viewable (with icon) or with a dark backgroud.
    /// </summary>
    /// <param name="visible">Is the button enabled and has fuel ?</param>
    private void ButtonVisible(bool visible)
    {
        // Dark buttons stay at 20% alpha rather than hidden, so the empty slot remains visible.
        buttonImage.color = new Color(1f, 1f, 1f, visible? 1f : 0.2f);
        iconImage.gameObject.SetActive(visible);

        // Hidden parts are only switched off for the active tank type; showing a type also hides
        // the other type's parts.
        switch (tankType)
        {
            case TankType.Level:
                levelImage.gameObject.SetActive(visible);
                levelFrame.SetActive(visible);
                if (visible)
                {
                    counter.gameObject.SetActive(false);
                    counterBG.SetActive(false);
                }
                break;
            case TankType.Couter:
                counter.gameObject.SetActive(visible);
                counterBG.SetActive(visible);
                if (visible)
                {
                    levelImage.gameObject.SetActive(false);
                    levelFrame.SetActive(false);
                }
                break;
            default:
                levelImage.gameObject.SetActive(false);
                levelFrame.SetActive(false);
                counter.gameObject.SetActive(false);
                counterBG.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// When the game is on pause: disable the button on the screen.
    /// </summary>
    public void GamePaused()
    {
        buttonImage.enabled = false;
        // A hidden button (HideButton) stays dark through pause and resume.
        if(buttonEnabled)
            ButtonVisible(false);
    }
    /// <summary>
    /// When the game continues show the button back on the screen.
    /// </summary>
    public void GameContinue()
    {
        buttonImage.enabled = true;
        if (buttonEnabled)
            ButtonVisible(true);
    }
}
