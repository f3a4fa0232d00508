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
    private readonly Dictionary<EAction, InputData>[] m_actions = new Dictionary<EAction, InputData>[MaxPlayers];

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

    /// <summary>
    /// True without a manager: nothing turned the player's input off.
    /// </summary>
    public static bool IsPlayerInputsEnabled(int playerId)
    {
        return Instance == null || Instance.m_inputsEnabled[playerId];
    }

    public static float GetAction(int playerId, EAction action)
    {
        InputData data;
        return Instance != null && Instance.m_actions[playerId] != null && Instance.m_actions[playerId].TryGetValue(action, out data) ? data.Value : 0f;
    }

    public void SetPlayerInputsEnabled(int playerId, bool enabled)
    {
        m_inputsEnabled[playerId] = enabled;
    }

    public void SetAction(int playerId, EAction action, float value)
    {
        if (m_actions[playerId] == null)
        {
            m_actions[playerId] = new Dictionary<EAction, InputData>(new EActionKeyComparer());
        }
        m_actions[playerId][action] = new InputData { Value = value };
    }
}
