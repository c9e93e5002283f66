/*
 * Turns touches into wheel control and gadget input. Update takes the first touch inside the
 * joypad area and shows a virtual joystick centred where the touch appeared. It keeps speed on
 * while the touch lasts and, with touch steering on, maps the horizontal offset from the centre to
 * a direction. In advanced mode, dragging up or down past a dead zone holds the fire or manual
 * gadget. Gadgets are registered by the Load and Unload methods. Touch handling starts only after
 * GameSetStarted and is suspended during pause.
 */
using UnityEngine;

public class JoypadControl : MonoBehaviour
{
    [System.NonSerialized]
    public GadgetButtonControl fireGadgetButton, manualGadgetButton;
    public RectTransform joystickPosition, steerCursor, joystickFire, joystickGadget;
    private float sizePanel;
    private Rect joypadArea;
    private bool touchEnabled;
    private Wheel wheelScript;
    private float gadgetActiveDeltaY, padWidthPrec;
    private float[] rangeCursorX = new float[2], rangeCursorY = new float[2];
    private bool settingUpGame = true, steerEnabled = false, advancedControls = false;
    private bool gadgetButtonEnabled = false, fireButtonEnabled = false;
    private Gadget myManualGadget, myFireGadget;

    //******************************************

    // Инициализация необходимого
    void Awake()
    {
        NotificationCentre.AddObserver(this, "GameContinue");
        NotificationCentre.AddObserver(this, "GamePaused");
        wheelScript = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>();
        // Touch steering is on only when tilt steering is off in the saved preferences.
        steerEnabled = !(PreviewLabs.PlayerPrefs.GetBool("SteerTilt", false));
        advancedControls = PreviewLabs.PlayerPrefs.GetBool("AdvancedControls", false);
        // The gadget joystick indicators start hidden and appear only when a gadget is loaded in
        // advanced mode.
        joystickFire.gameObject.SetActive(false);
        joystickGadget.gameObject.SetActive(false);
    }

    //******************************************

    public Vector2 SetJoypadArea
    {
        set
        {
            // Advanced controls use the full screen width; otherwise the width comes from value.x.
            // ResizeAreaTouchscreen rebuilds the area on the first touch-enabled Update anyway,
            // because sizePanel starts at 0.
            joypadArea = advancedControls ? new Rect(0f, 0f, Screen.width, value.y) : new Rect(0f, 0f, value.x, value.y);
        }
    }

    //******************************************

    // Стартовое пребывание джоя
    private void Start()
    {
        HideJoystick();
        // All sizes scale by the saved JoypadSize factor times the screen proportion.
        float tempProp = PreviewLabs.PlayerPrefs.GetFloat("JoypadSize", 1f) * GlobalVariables.GetMinProporsion();
        if (advancedControls)
        {
            joystickFire.sizeDelta = new Vector2(joystickFire.sizeDelta.x * tempProp, joystickFire.sizeDelta.y * tempProp);
            joystickGadget.sizeDelta = new Vector2(joystickGadget.sizeDelta.x * tempProp, joystickGadget.sizeDelta.y * tempProp);
        }
        joystickPosition.sizeDelta = new Vector2(joystickPosition.sizeDelta.x * tempProp, joystickPosition.sizeDelta.y * tempProp);
        steerCursor.sizeDelta = new Vector2(steerCursor.sizeDelta.x * tempProp, steerCursor.sizeDelta.y * tempProp);
        // padWidthPrec is the inverse of the joystick's half width, so an offset of one half width
        // maps to direction 1. Example: width 200 gives 0.01, and a touch 50 px right of centre
        // gives 0.5.
        padWidthPrec = 1f / (joystickPosition.sizeDelta.x * 0.5f);
        // A quarter of the joystick height is the dead zone for gadget drags: with height 200, the
        // touch must move more than 50 px above or below the centre.
        gadgetActiveDeltaY = joystickPosition.sizeDelta.y * 0.25f;
    }

    //******************************************

    // ManualGadget load
    public void ManualGadgetLoad(Gadget myGadget, GadgetButtonControl.TankType tankType, string counterStart = "")
    {
        // The flag guards the activate and deactivate calls here and in Update, so they do nothing
        // while no gadget is loaded.
        gadgetButtonEnabled = true;
        myManualGadget = myGadget;
        if (advancedControls)
            joystickGadget.gameObject.SetActive(true);
        manualGadgetButton.SetUpButton(myGadget.Icon, tankType, counterStart);
    }

    // ManualGadget unload
    public void ManualGadgetUnload()
    {
        gadgetButtonEnabled = false;
        myManualGadget = null;
        manualGadgetButton.HideButton();
        if (advancedControls)
            joystickGadget.gameObject.SetActive(false);
    }

    // ManualGadget activate button
    public void ManualGadgetActivateButton()
    {
        if (gadgetButtonEnabled)
            myManualGadget.Activate();
    }

    // ManualGadget deactivate button
    public void ManualGadgetDeactivateButton()
    {
        if (gadgetButtonEnabled)
            myManualGadget.Deactivate();
    }

    //******************************************

    // FireGadget load
    public void FireGadgetLoad(Gadget myGadget, GadgetButtonControl.TankType tankType, string counterStart = "")
    {
        // The same pattern as the manual gadget: the flag is set together with the reference, and
        // every call site checks the flag first.
        fireButtonEnabled = true;
        myFireGadget = myGadget;
        if (advancedControls)
            joystickFire.gameObject.SetActive(true);
        fireGadgetButton.SetUpButton(myGadget.Icon, tankType, counterStart);
    }

    // FireGadget unload
    public void FireGadgetUnload()
    {
        fireButtonEnabled = false;
        myFireGadget = null;
        fireGadgetButton.HideButton();
        if (advancedControls)
            joystickFire.gameObject.SetActive(false);
    }

    // FireGadget activate button
    public void FireGadgetActivateButton()
    {
        if (fireButtonEnabled)
            myFireGadget.Activate();
    }

    // FireGadget deactivate button
    public void FireGadgetDeactivateButton()
    {
        if (fireButtonEnabled)
            myFireGadget.Deactivate();
    }

    //******************************************

    // Обновление
    private void Update()
    {
        if (touchEnabled)
        {
            // sizePanel records the screen width the area was built for. A width change, or the
            // first pass while it is still 0, rebuilds the area.
            if (sizePanel != Screen.width) // Смотрим размер джойстика
                ResizeAreaTouchscreen();
            if (Input.touches.Length > 0)
            {
                // If no touch lies in the area, myTouch stays a default Touch at position (0,0),
                // which the check below treats as no touch.
                Touch myTouch = new Touch();
                foreach (Touch currentTouch in Input.touches)
                {
                    if (joypadArea.Contains(currentTouch.position))
                    {
                        myTouch = currentTouch;
                        break;
                    }
                }
                // A touch that ended, or none found in the area, hides the joystick and stops the
                // wheel.
                if (myTouch.phase == TouchPhase.Ended || myTouch.position == Vector2.zero)
                {
                    HideJoystick();
                }
                else
                {
                    if (steerEnabled || advancedControls)
                    {
                        if (!joystickPosition.gameObject.activeSelf) // если джойстик не активен
                        {
                            // The centre is clamped horizontally so the whole pad stays inside the
                            // area; vertically it follows the touch.
                            float halfWidth = joystickPosition.sizeDelta.x * 0.5f;
                            joystickPosition.gameObject.SetActive(true);
                            joystickPosition.anchoredPosition = new Vector2(Mathf.Clamp(myTouch.position.x, halfWidth, joypadArea.width - halfWidth), myTouch.position.y); // смещаем центр в точку касания тача
                            // The cursor limits are fixed once, when the joystick appears, to the
                            // pad's rectangle around the new centre.
                            if (steerEnabled)
                            {
                                // устанавливаем границы курсора джойстика
                                rangeCursorX[0] = joystickPosition.anchoredPosition.x - halfWidth;
                                rangeCursorX[1] = joystickPosition.anchoredPosition.x + halfWidth;
                                rangeCursorY[0] = joystickPosition.anchoredPosition.y - joystickPosition.sizeDelta.y * 0.5f;
                                rangeCursorY[1] = joystickPosition.anchoredPosition.y + joystickPosition.sizeDelta.y * 0.5f;
                                steerCursor.gameObject.SetActive(true);
                            }
                        }
                        if (steerEnabled)
                        {
                            // Direction is the signed horizontal offset from the joystick centre,
                            // scaled and clamped to -1..1.
                            wheelScript.direction = Mathf.Clamp((myTouch.position.x - joystickPosition.anchoredPosition.x) * padWidthPrec, -1f, 1f);
                            steerCursor.anchoredPosition = new Vector2(Mathf.Clamp(myTouch.position.x, rangeCursorX[0], rangeCursorX[1]), Mathf.Clamp(myTouch.position.y, rangeCursorY[0], rangeCursorY[1]));
                        }
                        if (advancedControls)
                        {
                            if (fireButtonEnabled)
                            {
                                // Above the centre plus the dead zone holds the fire gadget;
                                // anywhere else releases it. This is re-evaluated every frame.
                                if (myTouch.position.y > joystickPosition.anchoredPosition.y + gadgetActiveDeltaY)
                                {
                                    myFireGadget.Activate();
                                }
                                else
                                {
                                    myFireGadget.Deactivate();
                                }
                            }
                            if (gadgetButtonEnabled)
                            {
                                // Below the centre minus the dead zone holds the manual gadget.
                                if (myTouch.position.y < joystickPosition.anchoredPosition.y - gadgetActiveDeltaY)
                                {
                                    myManualGadget.Activate();
                                }
                                else
                                {
                                    myManualGadget.Deactivate();
                                }
                            }
                        }
                    }
                    // Speed is on for any active touch in the area, even with both touch steering
                    // and advanced controls off.
                    wheelScript.speed = true;
                }
            }
            else if (joystickPosition.gameObject.activeSelf) // если джойстик все еще активен из-за долгого таймера обнаружения последнего касания
            {
                // With no touches at all, a joystick still shown is hidden here.
                HideJoystick();
            }
        }
    }

    //******************************************

    // Скрыть джой
    private void HideJoystick()
    {
        joystickPosition.gameObject.SetActive(false);
        wheelScript.speed = false;
        steerCursor.gameObject.SetActive(false);
        // Direction is zeroed only when touch steering owns it, which leaves a tilt-set direction
        // alone.
        if (steerEnabled)
            wheelScript.direction = 0f;
        // Loaded gadgets are released too, since in advanced mode they are held only by the drag.
        if (advancedControls)
        {
            if (fireButtonEnabled)
                myFireGadget.Deactivate();
            if (gadgetButtonEnabled)
                myManualGadget.Deactivate();
        }
    }

    //******************************************

    // Пересчёт области тача под размер экрана
    private void ResizeAreaTouchscreen()
    {
        sizePanel = Screen.width;
        // Outside advanced mode, 400 scaled px on the right are left out of the area; 185 scaled
        // px at the top always are. Example: 1920×1080 at proportion 1 gives 1520×895 from the
        // bottom-left corner.
        joypadArea = new Rect(0f, 0f, Screen.width - (advancedControls ? 0f : 400f * GlobalVariables.GetMinProporsion()), Screen.height - 185f * GlobalVariables.GetMinProporsion());
    }

    //******************************************

    // Когда уровень начался, можно стартовать апдейт
    public void GameSetStarted()
    {
        // From here on settingUpGame stays false, so GameContinue may re-enable touch.
        settingUpGame = false;
        touchEnabled = true;
    }

    // Когда игра паузится
    public void GamePaused()
    {
        // Touch stops and the joystick hides, so no speed or gadget stays held through the pause.
        touchEnabled = false;
        HideJoystick();
        // The gadget buttons receive pause and continue only in the Multiplayer level.
        if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
        {
            fireGadgetButton.GamePaused();
            manualGadgetButton.GamePaused();
        }
    }

    // Когда игра продолжается
    public void GameContinue()
    {
        // A continue that comes before GameSetStarted leaves touch off.
        if (!settingUpGame)
            touchEnabled = true;
        if (GlobalVariables.levelLoaded == GlobalVariables.LevelsList.Multiplayer)
        {
            fireGadgetButton.GameContinue();
            manualGadgetButton.GameContinue();
        }
    }
}
