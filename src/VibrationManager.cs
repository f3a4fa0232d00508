using Rewired;
using UnityEngine;

/// <summary>
/// The rumbles of one local player's controller, through its Rewired player: a short one per
/// event, or one held until it is stopped (UFO).
/// </summary>
public class VibrationManager
{
    public enum Vibration
    {
        COUNTDOWN,
        LANDING,
        COLLISION,
        UFO,
        PUZZLEPICKUP
    }

    // Per vibration, in the order above: the motors' level and the duration in seconds.
    private static readonly float[] s_levels = { 0.5f, 0.3f, 0.8f, 0.4f, 0.5f };
    private static readonly float[] s_durations = { 0.2f, 0.1f, 0.3f, Mathf.Infinity, 0.2f };

    private readonly int m_playerId;

    /// <summary>
    /// playerId is the local player's index, -1 for none.
    /// </summary>
    public VibrationManager(int playerId)
    {
        m_playerId = playerId;
    }

    public void Play(Vibration vibration)
    {
        if (m_playerId < 0)
        {
            return;
        }
        Player player = ReInput.players.GetPlayer(m_playerId);
        player.SetVibration(0, s_levels[(int)vibration], s_durations[(int)vibration]);
        player.SetVibration(1, s_levels[(int)vibration], s_durations[(int)vibration]);
    }

    public void Stop(Vibration vibration)
    {
        if (m_playerId >= 0)
        {
            ReInput.players.GetPlayer(m_playerId).StopVibration();
        }
    }
}
