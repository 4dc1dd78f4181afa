/*
 * Feeds an on-screen joystick, a touch-driven right stick and four virtual buttons into named axes
 * and buttons of the game's input system. It also shows the current weapon and element of the
 * selected hand. The inputs are created and set tracking on wake, written by UpdateVirtualInput,
 * and untracked on release. Weapon broadcasts choose the hand and queue UpdateWeaponInfo, which
 * reads the player's weapon and element from the dynamic data.
 */
using SeldaDex.Basics;
using SeldaDex.InputManagement;
using SeldaDex.Services.Broadcast;
using UnityEngine;
using UnityEngine.UI;
using GameInput = SeldaDex.InputManagement.SimpleInput;

public class VirtualInputPanel : BaseObject
{
    public JoystickControl joystick;
    public BtnstickControl rightStick;
    public ScreenTouchArea touchArea;
    public VirtualButtonControl dodgeVirtualButton;
    public VirtualButtonControl interactVirtualButton;
    public VirtualButtonControl swapVirtualButton;
    public VirtualButtonControl menuVirtualButton;

    private Text weaponText;
    private Image weaponIcon;
    private TextIcon elementIcon;

    private GameInput.AxisInput leftHAxis;
    private GameInput.AxisInput leftVAxis;
    private GameInput.AxisInput rightHAxis;
    private GameInput.AxisInput rightVAxis;

    private GameInput.ButtonInput leftButton;
    private GameInput.ButtonInput rightButton;
    private GameInput.ButtonInput switchButton;
    private GameInput.ButtonInput dodgeButton;
    private GameInput.ButtonInput interactButton;
    private GameInput.ButtonInput menuButton;

    /// <summary>
    /// A right-stick magnitude at or above this value latches the right attack button; it is set to
    /// 0.5 on wake.
    /// </summary>
    private float rightStickThreshold;
    /// <summary>
    /// Latch that stays true from the moment the right stick crosses the threshold until the touch
    /// ends.
    /// </summary>
    private bool rightButtonPressed;
    /// <summary>
    /// Chooses which hand's weapon UpdateWeaponInfo shows; starts on the left.
    /// </summary>
    private bool isLeftHand = true;

    protected override void OnAwake()
    {
        weaponText = FindComponent<Text>("WeaponBox/NameBox/Name");
        weaponIcon = FindComponent<Image>("WeaponBox/Icon");
        elementIcon = FindComponent<TextIcon>("ElementBox/Major");

        rightStickThreshold = 0.5f;

        leftHAxis = new GameInput.AxisInput("LeftHorizontal");
        leftVAxis = new GameInput.AxisInput("LeftVertical");
        rightHAxis = new GameInput.AxisInput("RightTouchHorizontal");
        rightVAxis = new GameInput.AxisInput("RightVertical");

        leftButton = new GameInput.ButtonInput("LeftTouchAttack");
        rightButton = new GameInput.ButtonInput("RightTouchAttack");
        switchButton = new GameInput.ButtonInput("RightSwitch");
        dodgeButton = new GameInput.ButtonInput("Dodge");
        interactButton = new GameInput.ButtonInput("Interact");
        menuButton = new GameInput.ButtonInput("UIExit");

        leftHAxis.StartTracking();
        leftVAxis.StartTracking();
        rightHAxis.StartTracking();
        rightVAxis.StartTracking();

        leftButton.StartTracking();
        rightButton.StartTracking();
        switchButton.StartTracking();
        dodgeButton.StartTracking();
        interactButton.StartTracking();
        menuButton.StartTracking();

        // UpdateVirtualInput is hooked to the input system's update event here and is also
        // registered as an update function; Release removes the event hook.
        GameInput.OnUpdate += UpdateVirtualInput;

        RegisterUpdateFunction(GameExecuteOrder.Default, UpdateVirtualInput);
    }

    protected override void OnStart()
    {
        var filter = new BroadcastFilter("ElementSwitch", "WeaponChange", "WeaponSwap", 
            "StageMapOperate");
        RegisterBroadcastReceiver(filter, ReceiveBroadcast);
    }

    protected override void OnLazyLoad()
    {
        touchArea.SetupButtonStick(rightStick);
        rightStick.GetRootObject().SetActive(false);
    }

    private void UpdateVirtualInput()
    {
        if (joystick != null && touchArea != null && 
            dodgeVirtualButton != null && interactButton != null)
        {
            leftHAxis.value = joystick.stickAxis.x;
            leftVAxis.value = joystick.stickAxis.y;

            // Right-stick axes and the right button are written only while the touch area is held;
            // releasing it clears both attack buttons and the latch but leaves the right axes at
            // their last values.
            if (touchArea.isTouch == true)
            {
                rightHAxis.value = rightStick.stickAxis.x;
                rightVAxis.value = rightStick.stickAxis.y;

                // A stick at (0.3, 0.4) has magnitude 0.5 and latches the press; pulling back to
                // (0.1, 0.1) keeps the button down until the touch ends.
                if (rightStick.stickAxis.magnitude >= rightStickThreshold)
                {
                    rightButtonPressed = true;
                }

                rightButton.value = rightButtonPressed;
            }
            else
            {
                rightButtonPressed = false;
                leftButton.value = false;
                rightButton.value = false;
            }

            // These four buttons mirror their virtual buttons on every update, whether or not the
            // touch area is held.
            dodgeButton.value = dodgeVirtualButton.isPressed;
            interactButton.value = interactVirtualButton.isPressed;
            switchButton.value = swapVirtualButton.isPressed;
            menuButton.value = menuVirtualButton.isPressed;
        }
    }

    private void UpdateWeaponInfo()
    {
        int weaponType;
        int elementType;

        if (isLeftHand == true)
        {
            weaponType = GameSystem.Instance.dynamicData.GetPlayerLeftWeaponType();
            elementType = GameSystem.Instance.dynamicData.GetPlayerLeftElement();
        }
        else
        {
            weaponType = GameSystem.Instance.dynamicData.GetPlayerRightWeaponType();
            elementType = GameSystem.Instance.dynamicData.GetPlayerRightElement();
        }

        string atlas = "CommonIcon";
        // Sprite names are built from the type numbers: weapon type 3 and element 2 give
        // WeaponIcon_3 and ElementIcon_2 in the CommonIcon atlas, and the weapon type also indexes
        // weaponNameList.
        string iconTag = string.Format("{0}{1}", "WeaponIcon_", weaponType);
        string eleTag = string.Format("{0}{1}", "ElementIcon_", elementType);

        weaponIcon.sprite = GameSystem.Instance.atlasService.GetSprite(atlas, iconTag);
        weaponText.text = WeaponConfig.weaponNameList[weaponType];
        elementIcon.IconSprite = GameSystem.Instance.atlasService.GetSprite(atlas, eleTag);
    }


    protected override void Release()
    {
        base.Release();

        // Every axis and button started on wake is stopped here.
        leftHAxis.StopTracking();
        leftVAxis.StopTracking();
        rightHAxis.StopTracking();
        rightVAxis.StopTracking();

        leftButton.StopTracking();
        rightButton.StopTracking();
        switchButton.StopTracking();
        dodgeButton.StopTracking();
        interactButton.StopTracking();
        menuButton.StopTracking();

        GameInput.OnUpdate -= UpdateVirtualInput;
    }

    private void ReceiveBroadcast(BroadcastInformation msg)
    {
        // Broadcasts are ignored while the panel object is inactive, so the weapon display keeps
        // its old values until a later broadcast arrives while it is active.
        if (gameObject.activeSelf == true)
        {
            if (msg.BroadcastAction == "ElementSwitch")
            {
                ExecuteNext(UpdateWeaponInfo);
            }
            else if (msg.BroadcastAction == "WeaponChange")
            {
                ExecuteNext(UpdateWeaponInfo);
            }
            else if (msg.BroadcastAction == "StageMapOperate")
            {
                if (msg.BroadcastContent == "StageMapShow")
                {
                    ExecuteNext(UpdateWeaponInfo);
                }
            }
            else if (msg.BroadcastAction == "WeaponSwap")
            {
                // Only SwapToLeft and SwapToRight change the hand; other swap contents are
                // ignored.
                if (msg.BroadcastContent == "SwapToLeft")
                {
                    isLeftHand = true;
                    ExecuteNext(UpdateWeaponInfo);
                }
                else if (msg.BroadcastContent == "SwapToRight")
                {
                    isLeftHand = false;
                    ExecuteNext(UpdateWeaponInfo);
                }
            }
        }
    }
}
