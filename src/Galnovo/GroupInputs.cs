/*
 * Watches a fixed set of inputs as one group and calls the registered listeners when any of them
 * has a non-zero axis. Update stops at the first non-zero input and passes the whole dictionary,
 * so listeners get at most one call per Update. PlayerInputs creates these groups and updates them
 * each frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
public class GroupInputs<INPUT_ENUM> where INPUT_ENUM : struct, System.IConvertible
{
    #region Delegate
    public delegate void GroupDelegate(Dictionary<INPUT_ENUM,PlayerInput> inputs);
    #endregion

	private Dictionary<INPUT_ENUM,PlayerInput> m_inputType;
    private GroupDelegate m_groupDelegate;      // Events listeners

    public GroupInputs(Dictionary<INPUT_ENUM, PlayerInput> InputsToTest)
    {
        m_inputType = InputsToTest;
    }

    public List<INPUT_ENUM> getInputTypeList()
    {
        List<INPUT_ENUM> currentInput = new List<INPUT_ENUM>();
        foreach (KeyValuePair<INPUT_ENUM,PlayerInput> kvp in m_inputType)
        {
            currentInput.Add(kvp.Key);
        }
        return currentInput;
    }

    public void RegisterGroup(GroupDelegate method, bool register)
    {
        DelegateExtensions.Register(ref m_groupDelegate, method, register, true);
    }

    public void Update()
    {
        foreach (KeyValuePair<INPUT_ENUM, PlayerInput> kvp in m_inputType)
        {
            if(kvp.Value.GetAxis() != 0)
            {
                // The delegate is copied to a local before the null test so the invoked value is
                // the one that was tested.
                GroupDelegate temp = m_groupDelegate;
                if( temp == null )
                {
                    return;
                }
                temp(m_inputType);
                return;
            }
        }
    }
}
}
