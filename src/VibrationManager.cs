using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rumbles of one local player's controller: a short one per event, or one held until it is
/// stopped (UFO). A driver no local player drives (AI, remote) rumbles nothing.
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

    private static readonly Dictionary<Vibration, float> s_durations = new Dictionary<Vibration, float>
    {
        { Vibration.COUNTDOWN, 0.2f },
        { Vibration.LANDING, 0.2f },
        { Vibration.COLLISION, 0.3f },
        { Vibration.UFO, float.PositiveInfinity },
        { Vibration.PUZZLEPICKUP, 0.3f }
    };

    private readonly int m_playerId;
    private readonly Dictionary<Vibration, float> m_ends = new Dictionary<Vibration, float>();

    /// <summary>
    /// playerId is the local player's index, -1 for none.
    /// </summary>
    public VibrationManager(int playerId)
    {
        m_playerId = playerId;
    }

    public void Play(Vibration vibration)
    {
        if (m_playerId >= 0)
        {
            m_ends[vibration] = Time.time + s_durations[vibration];
        }
    }

    public void Stop(Vibration vibration)
    {
        m_ends.Remove(vibration);
    }

    public bool IsPlaying(Vibration vibration)
    {
        float end;
        return m_ends.TryGetValue(vibration, out end) && Time.time < end;
    }
}
