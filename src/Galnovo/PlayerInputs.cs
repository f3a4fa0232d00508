/*
 * Holds one PlayerInput per INPUT_ENUM value and updates them each frame, followed by any input
 * groups. Enabling works through a lock set: each owner that disables adds itself, and inputs stay
 * off until every such owner re-enables. The same state also switches the EventSystem. The prefix
 * constructor builds input names from the enum names and adds an InputModeDetector to the
 * GameManager object; the key-code constructor does neither. Groups are created on demand by
 * RegisterInputGroup and reused when one with the same input set exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Galnovo;

namespace Galnovo
{
public class PlayerInputs<INPUT_ENUM> where INPUT_ENUM : struct, IConvertible
{
    #region FriendProxy
    public class FriendProxy
    {
        public static void Update(PlayerInputs<INPUT_ENUM> inputs, float deltaTime)
        {
            inputs.Update(deltaTime);
        }
    }
    #endregion

    #region Class
    private class InputList : EnumArray<INPUT_ENUM, PlayerInput>
    {
    }
    #endregion

    private List<GroupInputs<INPUT_ENUM>> m_groupInput;

    private List<string> m_inputsToIgnoreWhenMouseIsOnUi = new List<string>() { "Mouse Left" };	// Pressing mouse left doesn't count while the mouse is on the UI
    /// <summary>
    /// A HashSet makes repeated disables by one owner count once, so a single enable from that
    /// owner lifts its lock.
    /// </summary>
    private HashSet<System.Object> m_inputLock = new HashSet<System.Object>();
    private InputList m_inputs = new InputList();

    private EventSystem m_eventSystem;

	private InputModeDetector m_inputModeDetector;

	#region properties
	public bool Enabled
    {
        get
        {
            return m_inputLock.Count == 0;
        }
    }

    #region input events
    public EventSystem EventSystem
    {
        get
        {
            // Cached once found. If neither EventSystem.current nor a scene search finds one, it
            // stays null and the search repeats on the next access.
            return m_eventSystem ?? (m_eventSystem = EventSystem.current ?? UnityEngine.Object.FindObjectOfType<EventSystem>());
        }
    }

	public InputModeDetector InputModeDetector
    {
        get
        {
            return m_inputModeDetector;
        }
    }
    #endregion

    public bool IsMouseOnUi
    {
        get
        {
            return EventSystem != null ? EventSystem.IsPointerOverGameObject() : false;
        }
    }

    public Vector3 MousePosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    public Vector3 ScreenMousePosition
    {
        get
        {
            // Dividing by width - 1 maps the pixel range to 0..1. Example: width 1921 and x 960
            // give 0.5. A 1-pixel screen yields 0 instead of dividing by zero.
            float x = ((float)Screen.width - 1) != 0 ? ((float)MousePosition.x / ((float)Screen.width - 1)) : 0;
            float y = ((float)Screen.height - 1) != 0 ? ((float)MousePosition.y / ((float)Screen.height - 1)) : 0;
            Vector3 ScreenResizedPosition = new Vector3(x, y, 0);
            return ScreenResizedPosition;
        }
    }

    #endregion

    #region constructor
    /// <summary>
    /// Entry i of inputKeys goes to slot i and is treated as a key code, so the array needs at
    /// least as many entries as the enum has slots.
    /// </summary>
    public PlayerInputs(string[] inputKeys)
    {
        m_groupInput = new List<GroupInputs<INPUT_ENUM>>();

        for (int index = 0; index < m_inputs.Length; ++index)
        {
            m_inputs[index] = new PlayerInput(inputKeys[index], true);
        }
    }

    public PlayerInputs(string prefix, PlayerInput.IExternalInput externalInput = null)
    {
        m_groupInput = new List<GroupInputs<INPUT_ENUM>>();

        for (int index = 0; index < m_inputs.Length; ++index)
        {
            // Slot index i is paired with the i-th name from Enum.GetNames, converted to
            // PascalCase and placed after the prefix.
            m_inputs[index] = new PlayerInput($"{prefix}{Enum.GetNames(typeof(INPUT_ENUM))[index].ToPascalCase()}", false, externalInput);
        }

        InitInputModeDetector();
    }
    #endregion

    #region public methods
    public PlayerInput GetInput(INPUT_ENUM key)
    {
        // The enum's numeric value is used directly as the array index.
        return m_inputs[Convert.ToInt32(key)];
    }

    public void RegisterInputGroup(List<INPUT_ENUM> list, GroupInputs<INPUT_ENUM>.GroupDelegate method, bool register)
    {
        bool groupFound = false;
        foreach (GroupInputs<INPUT_ENUM> gi in m_groupInput)
        {
            // A group matches only when every one of its inputs is in the list and the counts are
            // equal. Example: a group {A,B} against the list {A,C} fails on B.
            bool forEachIsOk = false;
            // A group matches if all of its inputs appear in the list and both hold the same
            // number of inputs.
            foreach (INPUT_ENUM enum_ele1 in gi.getInputTypeList())
            {
                forEachIsOk = false;
                foreach (INPUT_ENUM enum_ele2 in list)
                {
                    if (enum_ele1.Equals(enum_ele2))
                    {
                        forEachIsOk = true;
                        break;
                    }
                }
                if (!forEachIsOk)
                    break;
            }
            if( forEachIsOk && gi.getInputTypeList().Count == list.Count )
            {
                gi.RegisterGroup(method, register);
                groupFound = true;
                break;
            }
        }

        // With no match, a new group over the listed inputs is added; a list that repeats a value
        // makes Dictionary.Add throw.
        if(!groupFound)
        {
            Dictionary<INPUT_ENUM, PlayerInput> tempPlayerInput = new Dictionary<INPUT_ENUM, PlayerInput>();
            foreach (INPUT_ENUM enum_element in list)
            {
                tempPlayerInput.Add(enum_element, m_inputs[Convert.ToInt32(enum_element)]);
            }
            GroupInputs<INPUT_ENUM> newGroupInput = new GroupInputs<INPUT_ENUM>(tempPlayerInput);
            newGroupInput.RegisterGroup(method, register);
            m_groupInput.Add(newGroupInput);
        }
    }

    public void SetInputsToIgnoreOnUi(List<string> inputs)
    {
        m_inputsToIgnoreWhenMouseIsOnUi = inputs;
    }

    public void SetEnabled(bool value, System.Object owner)
    {
        if (value)
        {
            m_inputLock.Remove(owner);
        }
        else
        {
            m_inputLock.Add(owner);
        }

        // The EventSystem follows the combined lock state, and the UI-press rule is reapplied so a
        // list set by SetInputsToIgnoreOnUi takes effect.
        if (EventSystem != null)
        {
            EventSystem.enabled = Enabled;
            DisablePressesOnUi();
        }

        // Each input gets the combined state, not the value passed in, so one owner re-enabling
        // does not override another's lock.
        for (int i = 0; i < m_inputs.Length; ++i)
        {
            PlayerInput.FriendProxy.SetEnabled(m_inputs[i], Enabled);
        }
    }
    #endregion

    #region protected methods
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected void CheckEnable()
    {
        foreach (object owner in m_inputLock)
        {
        }
    }

    protected virtual void Update(float deltaTime)
    {
        if (Enabled)
        {
            for (int i = 0; i < m_inputs.Length; ++i)
            {
                PlayerInput.FriendProxy.Update(m_inputs[i], deltaTime);
            }

            // Groups run after every input has been polled this frame.
            foreach (GroupInputs<INPUT_ENUM> gi in m_groupInput)
            {
                gi.Update();
            }
        }
    }
    #endregion

    #region private methods
    private void InitInputModeDetector()
	{
        m_inputModeDetector = GameManager.Instance.gameObject.AddComponent<InputModeDetector>();
		m_inputModeDetector.SetInputs(m_inputs.RawArray);
	}

	private void DisablePressesOnUi()
	{
		for (int i = 0; i < m_inputs.Length; ++i)
		{
			// Matched by exact InputKey text; the default list holds only "Mouse Left".
			if (m_inputsToIgnoreWhenMouseIsOnUi.Contains(m_inputs[i].InputKey))
			{
				PlayerInput.FriendProxy.DisablePressesOnUi(m_inputs[i], EventSystem);
			}
		}
	}
	#endregion
}
}
