using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race on the track: its laps, the vehicles that run it, and the order in which they finish.
/// </summary>
public class RcRace : MonoBehaviour
{
    [SerializeField]
    private int m_nbLaps = 3;
    [SerializeField]
    private float m_endOfSplitScreenRaceTimeout = 20f;

    private readonly List<RcVehicle> m_vehicles = new List<RcVehicle>();
    private int m_nbFinished;
    private bool m_started;

    public bool IsStarted
    {
        get { return m_started; }
    }

    public int NbLaps
    {
        get { return m_nbLaps; }
    }

    public void SetRaceNbLap(int nbLaps)
    {
        m_nbLaps = nbLaps;
    }

    public float GetEndOfSplitScreenRaceTimeout()
    {
        return m_endOfSplitScreenRaceTimeout;
    }

    public void StartRace()
    {
        m_vehicles.Clear();
        m_vehicles.AddRange(FindObjectsOfType<RcVehicle>());
        foreach (RcVehicle vehicle in m_vehicles)
        {
            vehicle.RaceStats.Reset();
        }
        m_nbFinished = 0;
        m_started = true;
    }

    /// <summary>
    /// A vehicle crossed the start line: one more lap; after the last one it has finished, ranked
    /// after the vehicles that finished before it.
    /// </summary>
    public void CrossStartLine(RcVehicle vehicle)
    {
        if (!m_started || vehicle.RaceStats.IsRaceEnded())
        {
            return;
        }
        vehicle.RaceStats.CompleteLap();
        if (vehicle.RaceStats.GetNbLapCompleted() >= m_nbLaps)
        {
            vehicle.EndRace(m_nbFinished++);
        }
    }

    // The vehicles still racing are ranked after the finished ones, the nearest to the end first.
    private void Update()
    {
        if (!m_started)
        {
            return;
        }
        List<RcVehicle> racing = m_vehicles.FindAll(v => v != null && !v.RaceStats.IsRaceEnded());
        racing.Sort((a, b) => a.RaceStats.GetDistToEndOfRace().CompareTo(b.RaceStats.GetDistToEndOfRace()));
        for (int i = 0; i < racing.Count; i++)
        {
            racing[i].RaceStats.SetRank(m_nbFinished + i);
        }
    }
}
