using SeldaDex.InputManagement;
using UnityEngine;

/// <summary>
/// Reads the named input channels once a frame into the player's input data and the UI input
/// data. GameSystem.Initialize adds it to its persistent object.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// The single instance, set in Awake.
    /// </summary>
    public static InputManager Instance { get; private set; }

    /// <summary>
    /// Input types; each value is an index into GlobalConfigs.GameInputTypeNameList and is
    /// compared with gameConfigs.inputType.
    /// </summary>
    public static class BaseInput
    {
        /// <summary>
        /// Keyboard and mouse.
        /// </summary>
        public const int InputKeyboard = 0;

        /// <summary>
        /// Gamepad with analog sticks.
        /// </summary>
        public const int InputJoystick = 1;

        /// <summary>
        /// On-screen touch controls.
        /// </summary>
        public const int InputTouch = 2;
    }

    /// <summary>
    /// What the player character reads this frame.
    /// </summary>
    public class PlayerInputData
    {
        /// <summary>
        /// Movement direction, magnitude at most 1.
        /// </summary>
        public Vector2 leftAxis;

        /// <summary>
        /// Aim direction, magnitude at most 1; zero when not aiming.
        /// </summary>
        public Vector2 rightAxis;

        /// <summary>
        /// Aim as the source reports it, unclamped.
        /// </summary>
        public Vector2 rightRawAxis;

        /// <summary>
        /// True on the frame dodge was pressed.
        /// </summary>
        public bool dodgeDown;

        /// <summary>
        /// True on the frame the weapon swap was pressed.
        /// </summary>
        public bool rightSwitch;

        /// <summary>
        /// True on the frame interact was pressed.
        /// </summary>
        public bool interactDown;

        /// <summary>
        /// True on the frame the attack was pressed.
        /// </summary>
        public bool rightAttackDown;

        /// <summary>
        /// True on the frame the attack was released.
        /// </summary>
        public bool rightAttackUp;
    }

    /// <summary>
    /// What the UI reads this frame.
    /// </summary>
    public class UIInputData
    {
        /// <summary>
        /// Arrow direction, each component -1, 0 or 1; positive y is up.
        /// </summary>
        public Vector2Int uiArrow;
    }

    /// <summary>
    /// The player's input of this frame.
    /// </summary>
    public PlayerInputData Data { get; private set; } = new PlayerInputData();

    /// <summary>
    /// The UI input of this frame.
    /// </summary>
    public UIInputData uiData = new UIInputData();

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // The sources write their channels first, then the channels are read.
        SimpleInput.UpdateInput();

        Vector2 left = new Vector2(SimpleInput.GetAxis("LeftHorizontal"), SimpleInput.GetAxis("LeftVertical"));
        Vector2 right = new Vector2(SimpleInput.GetAxis("RightTouchHorizontal"), SimpleInput.GetAxis("RightVertical"));
        Vector2Int arrow = Vector2Int.zero;
        if (GameSystem.IsCurrentGamePad())
        {
            Vector2 pad = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            left += pad;
            // A stick counts as an arrow once it is pushed past half way.
            arrow = new Vector2Int(pad.x > 0.5f ? 1 : pad.x < -0.5f ? -1 : 0, pad.y > 0.5f ? 1 : pad.y < -0.5f ? -1 : 0);
        }

        Data.leftAxis = left.magnitude > 1f ? left.normalized : left;
        Data.rightRawAxis = right;
        Data.rightAxis = right.magnitude > 1f ? right.normalized : right;
        Data.dodgeDown = SimpleInput.GetButtonDown("Dodge");
        Data.rightSwitch = SimpleInput.GetButtonDown("RightSwitch");
        Data.interactDown = SimpleInput.GetButtonDown("Interact");
        Data.rightAttackDown = SimpleInput.GetButtonDown("RightTouchAttack") || SimpleInput.GetButtonDown("LeftTouchAttack");
        Data.rightAttackUp = SimpleInput.GetButtonUp("RightTouchAttack") || SimpleInput.GetButtonUp("LeftTouchAttack");
        uiData.uiArrow = arrow;

        if (SimpleInput.GetButtonDown("UIExit") && GameSystem.Instance.isGameExecute)
        {
            WindowUtils.RequestGamePauseWindow("InputManager");
        }
    }
}
