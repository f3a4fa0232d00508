/*
 * Tracks whether the player last used a gamepad, keyboard or mouse, and tells relay listeners when
 * the mode or device name changes. Keyboard and mouse are seen through OnGUI events and a
 * per-frame cursor distance check. Gamepad is inferred from PRESSED events on the inputs given to
 * SetInputs. The component is disabled in Awake and switched on by SetInputs, and OnEnable and
 * OnDisable attach and detach the button listeners. A press switches to gamepad only when no
 * keyboard or mouse event happened in the previous two frames.
 */
using Galnovo.Relays;
using UnityEngine;

namespace Galnovo
{
public enum InputMode
{
    GAMEPAD,
    KEYBOARD,
    MOUSE
}

// In charge of detecing the input mode
public class InputModeDetector : MonoBehaviour
{
    #region Delegate
    public delegate void InputModeDelegate(InputMode mode, string deviceName);    // Event listenners
    #endregion

    /// <summary>
    /// Cursor movement of at most 3 pixels between checks is ignored.
    /// </summary>
    private const float MOUSE_DEAD_ZONE = 3;
    private const int MINIMUM_FRAME_DELAY_FOR_GAMEPAD = 2;
    private Vector3 m_previousMousePos;

    private Relay<InputMode, string> m_listeners = new Relay<InputMode, string>(1);
    private InputMode m_inputMode = InputMode.GAMEPAD;

    private int m_timeOfLastNonGamepadEvent;

    private PlayerInput[] m_inputs; // Inputs to listen

    private string m_deviceName;

    #region properties
    public InputMode InputMode
    {
        get
        {
            return m_inputMode;
        }
    }

    public string DeviceName
    {
        get
        {
            return m_deviceName;
        }
    }
    #endregion

    public void RegisterListener(System.Action<InputMode,string> method, bool register)
    {
        m_listeners.RegisterListener(method, register);
    }

    public void SetInputs(PlayerInput[] inputs)
    {
        // When not active, setting enabled below runs OnEnable, which registers the new array, so
        // registering here as well would attach it twice.
        bool listening = isActiveAndEnabled;
        if (listening)
        {
            RegisterButtonsPressed(false);
        }
        m_inputs = inputs;
        if (listening)
        {
            RegisterButtonsPressed(true);
        }
        // Starts listening to the inputs.
        enabled = true;
    }

    #region Unity overrides
    protected void Awake()
    {
        enabled = false;
    }

    protected void OnEnable()
    {
        // Resetting the reference point stops cursor movement made while disabled from counting as
        // a mouse event on the first Update.
        m_previousMousePos = Input.mousePosition;
        RegisterButtonsPressed(true);
    }

    protected void OnDisable()
    {
        RegisterButtonsPressed(false);
    }

    protected void Update()
    {
        DetectMouseMovement();
    }

    protected void OnGUI()
    {
        var e = Event.current;
        if (e == null)
        {
            Log.Warning("null event");
            return;
        }

        if (e.isKey)
        {
            SetMode(InputMode.KEYBOARD);
        }
        else if (e.isMouse || e.isScrollWheel) // Rewired aggregates mouse and scroll events in "mouse X" and "mouse Y"
        {
            SetMode(InputMode.MOUSE);
        }
    }
    #endregion

    private void DetectMouseMovement()
    {
        var newPosition = Input.mousePosition;
        if (Vector3.Distance(newPosition, m_previousMousePos) > MOUSE_DEAD_ZONE)
        {
            SetMode(InputMode.MOUSE);
        }

        m_previousMousePos = newPosition;
    }

    private void RegisterButtonsPressed(bool register)
    {
        if( m_inputs != null )
        {
            foreach (var input in m_inputs)
            {
                input.RegisterButton(OnButtonPressed, register, PlayerInput.ButtonEvent.PRESSED);
            }
        }
    }

    private void OnButtonPressed(PlayerInput input)
    {
        // Checking the mouse first lets movement this frame refresh the non-gamepad timestamp and
        // block the gamepad switch below.
        DetectMouseMovement();

        // Example: at frame 100 a non-gamepad event at frame 98 passes (98 <= 98), while one at
        // frame 99 keeps the current mode.
        if (m_timeOfLastNonGamepadEvent <= Time.frameCount - MINIMUM_FRAME_DELAY_FOR_GAMEPAD)
        {
            SetMode(InputMode.GAMEPAD, input.GetDeviceName());
        }
    }

    private void SetMode(InputMode mode, string deviceName = null)
    {
        // Keyboard and mouse pass a null device name, so leaving a named gamepad always counts as
        // a change even if the mode were the same.
        if (mode != m_inputMode || deviceName != m_deviceName)
        {
            m_inputMode = mode;
            m_deviceName = deviceName;

            m_listeners.Dispatch(mode, deviceName);
        }

        // The timestamp is refreshed on every keyboard or mouse event, even when nothing was
        // dispatched.
        if (mode != InputMode.GAMEPAD)
        {
            m_timeOfLastNonGamepadEvent = Time.frameCount;
        }
    }
}
}
