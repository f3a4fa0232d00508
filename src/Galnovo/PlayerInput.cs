/*
 * Wraps one named input, either a Unity axis or button name or a key code, with an optional
 * external source. Update polls it and dispatches RELEASED, PRESSED and DOWN relays, then the axis
 * relay. Unity's Input is checked first, and the external source is asked only when Unity reports
 * nothing. State is a Flag bit set: ENABLED gates every query, IS_KEYCODE picks the key APIs over
 * the button and axis APIs, and the two UI flags swallow a press that starts over UI until its
 * release. FriendProxy gives PlayerInputs access to the protected enabling, UI setup and update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Galnovo.Relays;
using System;

namespace Galnovo
{
public class PlayerInput
{
    #region FriendProxy
    public class FriendProxy
    {
        public static void SetEnabled(PlayerInput input, bool value)
        {
            input.SetFlag(Flag.ENABLED, value);
        }

        public static void DisablePressesOnUi(PlayerInput input, EventSystem eventSystem)
        {
            input.m_eventSystem = eventSystem;
            input.SetFlag(Flag.MUST_IGNORE_PRESSES_ON_UI, true);
        }

        public static void Update(PlayerInput input, float deltaTime)
        {
            input.Update(deltaTime);
        }
    }
    #endregion

    #region enums
    public interface IExternalInput
    {
        bool IsButtonDown(string inputKey);
        bool WasButtonJustReleased(string inputKey);
        bool WasButtonJustPressed(string inputKey);
        float GetAxis(string inputKey);
        string GetDeviceName(string inputKey);
    }

	public enum ButtonEvent
	{
		PRESSED,
        DOWN,
        RELEASED
    }

    public enum Flag
    {
        ENABLED = 0x1,
        MUST_IGNORE_PRESSES_ON_UI = 0x2,
        HAS_BEEN_PRESSED_ON_UI = 0x4,
        IS_KEYCODE = 0x8,
    }
    #endregion

    #region Class
    protected class ButtonEventList
    {
        /// <summary>
        /// One relay per ButtonEvent, indexed by the enum's int value, which works because the
        /// values run 0, 1, 2.
        /// </summary>
        private Relay<PlayerInput>[] m_relays = new Relay<PlayerInput>[System.Enum.GetValues(typeof(ButtonEvent)).Length];

        public ButtonEventList()
        {
            for (int i = 0; i < m_relays.Length; ++i)
            {
                m_relays[i] = new Relay<PlayerInput>(1);
            }
        }

        public Relay<PlayerInput> this[ButtonEvent evt]
        {
            get { return m_relays[(int)evt]; }
        }
    }
    #endregion

    private int m_flags = 0;
    private EventSystem m_eventSystem;
    private string m_inputKey;
    private string m_deviceName;

    private PlayerInput.IExternalInput m_externalInput;

    private Relay<PlayerInput> m_axisRelay = new Relay<PlayerInput>(1);
    private ButtonEventList m_buttonRelays = new ButtonEventList();

    #region properties
    public string InputKey { get { return m_inputKey; } }
    #endregion

    public PlayerInput(string inputKey, bool isKeyCode, PlayerInput.IExternalInput externalInput = null)
    {
        m_inputKey = inputKey;
        m_externalInput = externalInput;
        SetFlag(Flag.ENABLED, true);
        SetFlag(Flag.IS_KEYCODE, isKeyCode);
    }

    /// <summary>
    /// Key-code inputs skip Unity's axis, so only the external source can give them a value.
    /// </summary>
    public float GetAxis()
    {
        float axis = 0;
        string deviceName = null;
        if (HasFlag(Flag.ENABLED))
        {
            if (!HasFlag(Flag.IS_KEYCODE))
            {
                axis = Input.GetAxis(m_inputKey);
            }

            if (axis == 0 && m_externalInput != null)
            {
                axis = m_externalInput.GetAxis(m_inputKey);
                deviceName = m_externalInput.GetDeviceName(m_inputKey);
            }
        }

        // Only a non-zero result updates the device name. Example: Unity returns 0.5, so the name
        // becomes null; Unity returns 0 and the external source 0.3, so the name comes from the
        // external source. A zero result keeps the previous name.
        if (axis != 0)
        {
            m_deviceName = deviceName;
        }

        return axis;
    }

    public string GetDeviceName()
    {
        // Returns the device behind the last non-zero axis or accepted press, or null when Unity's
        // Input produced it.
        return m_deviceName;
    }

    public void RegisterAxis(System.Action<PlayerInput> method, bool register)
    {
        m_axisRelay.RegisterListener(method, register);
    }

    public void RegisterButton(System.Action<PlayerInput> method, bool register, ButtonEvent evt = ButtonEvent.PRESSED)
    {
        m_buttonRelays[evt].RegisterListener(method, register);
    }

    #region protected methods
    protected void SetFlag(Flag flag, bool value)
    {
        if (value)
        {
            m_flags |= (int)flag;
        }
        else
        {
            m_flags &= ~(int)flag;
        }
    }

    protected bool HasFlag(Flag flag)
    {
        return (m_flags & (int)flag) != 0;
    }

    protected void Update(float deltaTime)
    {
        // Release is polled before press, so a release can clear HAS_BEEN_PRESSED_ON_UI before the
        // press check of the same frame sets it again.
        if (HasFlag(Flag.ENABLED))
        {
            // InputButton should be polled exactly once per frame, especially WasButtonJustReleased/WasButtonJustPressed,
            // otherwise we can loose events!
            if (WasButtonJustReleased())
            {
                m_buttonRelays[ButtonEvent.RELEASED].Dispatch(this);
            }

            if (WasButtonJustPressed())
            {
                m_buttonRelays[ButtonEvent.PRESSED].Dispatch(this);
            }

            if (IsButtonDown())
            {
                m_buttonRelays[ButtonEvent.DOWN].Dispatch(this);
            }

            // Approximately treats tiny values as zero for dispatch, while GetAxis updates the
            // device name on any exact non-zero value.
            if (!Mathf.Approximately(GetAxis(), 0.0f))
            {
                m_axisRelay.Dispatch(this);
            }
        }
    }

    private bool IsButtonDown()
    {
        bool isButtonDown = false;
        // DOWN stays false while a press that started over UI is held, until its release clears
        // the flag.
        if (HasFlag(Flag.ENABLED) && !HasFlag(Flag.HAS_BEEN_PRESSED_ON_UI))
        {
            // Do not test for button because Controller mapping already done the conversion
            if (HasFlag(Flag.IS_KEYCODE) ? Input.GetKey(m_inputKey) : Input.GetButton(m_inputKey))
            {
                isButtonDown = true;
            }
            else if (m_externalInput != null)
            {
                isButtonDown = m_externalInput.IsButtonDown(m_inputKey);
            }
        }

        return isButtonDown;
    }

    private bool WasButtonJustPressed()
    {
        bool buttonWasPressed = false;
        string deviceName = null;
        if (HasFlag(Flag.ENABLED))
        {
            // Do not test for button because Controller mapping already done the conversion
            if (HasFlag(Flag.IS_KEYCODE) ? Input.GetKeyDown(m_inputKey) : Input.GetButtonDown(m_inputKey))
            {
                buttonWasPressed = true;
            }
            else if (m_externalInput != null)
            {
                buttonWasPressed = m_externalInput.WasButtonJustPressed(m_inputKey);
                deviceName = m_externalInput.GetDeviceName(m_inputKey);
            }

            if (buttonWasPressed)
            {
                // The flag is recomputed from the pointer position on each accepted press.
                // m_eventSystem is set together with MUST_IGNORE_PRESSES_ON_UI by
                // DisablePressesOnUi.
                if (HasFlag(Flag.MUST_IGNORE_PRESSES_ON_UI))
                {
                    SetFlag(Flag.HAS_BEEN_PRESSED_ON_UI, m_eventSystem.IsPointerOverGameObject());
                }

                // Example: pressing with the pointer over UI sets the flag, so this press is
                // reported false and DOWN is suppressed until release.
                if (HasFlag(Flag.HAS_BEEN_PRESSED_ON_UI))
                {
                    buttonWasPressed = false;
                }
            }
        }
        if (buttonWasPressed)
        {
            // For presses seen by Unity's Input, deviceName is still null, so the stored name is
            // cleared.
            m_deviceName = deviceName;
        }
        return buttonWasPressed;
    }

    private bool WasButtonJustReleased()
    {
        bool buttonWasReleased = false;
        if (HasFlag(Flag.ENABLED))
        {
            // Do not test for button because Controller mapping already done the conversion
            if (HasFlag(Flag.IS_KEYCODE) ? Input.GetKeyUp(m_inputKey) : Input.GetButtonUp(m_inputKey))
            {
                buttonWasReleased = true;
            }
            else if (m_externalInput != null)
            {
                buttonWasReleased = m_externalInput.WasButtonJustReleased(m_inputKey);
            }

            // The release that ends a UI-started press is swallowed too, so listeners see neither
            // its press nor its release.
            if (buttonWasReleased && HasFlag(Flag.HAS_BEEN_PRESSED_ON_UI))
            {
                SetFlag(Flag.HAS_BEEN_PRESSED_ON_UI, false);
                buttonWasReleased = false;
            }
        }

        return buttonWasReleased;
    }
    #endregion
}
}
