using System.Collections.Generic;
using Galnovo;

/// <summary>
/// Per local player: whether driving input is taken, and the action values set from outside
/// Rewired (touch buttons).
/// </summary>
public class InputManager : Singleton<InputManager>
{
    private const int MaxPlayers = 4;

    private readonly bool[] m_inputsEnabled = { true, true, true, true };
    private readonly Dictionary<EAction, float>[] m_actions = new Dictionary<EAction, float>[MaxPlayers];

    /// <summary>
    /// Back to the start: every player's input enabled and no action set.
    /// </summary>
    public static void ResetPlayerInput()
    {
        InputManager manager = Instance;
        if (manager == null)
        {
            return;
        }
        for (int i = 0; i < MaxPlayers; i++)
        {
            manager.m_inputsEnabled[i] = true;
            manager.m_actions[i]?.Clear();
        }
    }

    public void SetPlayerInputsEnabled(int playerId, bool enabled)
    {
        m_inputsEnabled[playerId] = enabled;
    }

    public void SetAction(int playerId, EAction action, float value)
    {
        if (m_actions[playerId] == null)
        {
            m_actions[playerId] = new Dictionary<EAction, float>();
        }
        m_actions[playerId][action] = value;
    }
}
