using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vehicle's progress in the race: laps and their times, distance to the finish, rank (0 is
/// first) and whether it has finished. RcRace keeps it up to date.
/// </summary>
public class RcVehicleRaceStats
{
    private readonly RcVehicle m_vehicle;
    private readonly List<int> m_lapTimes = new List<int>();
    private int m_rank;
    private float m_distToEndOfRace;
    private float m_distToEndLine;
    private float m_raceStartTime;
    private float m_lapStartTime;
    private int m_raceTime;
    private int m_nextCheckPoint;
    private bool m_raceEnded;

    public RcVehicleRaceStats(RcVehicle vehicle)
    {
        m_vehicle = vehicle;
    }

    public RcVehicle GetVehicle()
    {
        return m_vehicle;
    }

    public int GetRank()
    {
        return m_rank;
    }

    public void SetRank(int rank)
    {
        m_rank = rank;
    }

    public bool IsRaceEnded()
    {
        return m_raceEnded;
    }

    public float GetDistToEndOfRace()
    {
        return m_distToEndOfRace;
    }

    public void SetDistToEndOfRace(float distance)
    {
        m_distToEndOfRace = distance;
    }

    /// <summary>
    /// Distance to the finish line at the end of the current lap.
    /// </summary>
    public float GetDistToEndLine()
    {
        return m_distToEndLine;
    }

    public void SetDistToEndLine(float distance)
    {
        m_distToEndLine = distance;
    }

    /// <summary>
    /// Crossings of the start line, the race's start included: the lap being run, from 1.
    /// </summary>
    public int GetNbLapCompleted()
    {
        return m_lapTimes.Count + 1;
    }

    public int GetNextCheckPoint()
    {
        return m_nextCheckPoint;
    }

    public void SetNextCheckPoint(int checkPoint)
    {
        m_nextCheckPoint = checkPoint;
    }

    /// <summary>
    /// In milliseconds, since the start; frozen at the finish.
    /// </summary>
    public int GetRaceTime()
    {
        return m_raceEnded ? m_raceTime : ToMs(Time.time - m_raceStartTime);
    }

    public int GetCurrentLapTime()
    {
        return ToMs(Time.time - m_lapStartTime);
    }

    /// <summary>
    /// The time of a completed lap (0 for the first), in milliseconds.
    /// </summary>
    public int GetLapTime(int lap)
    {
        return lap < m_lapTimes.Count ? m_lapTimes[lap] : 0;
    }

    public void StartRace()
    {
        m_rank = 0;
        m_lapTimes.Clear();
        m_distToEndOfRace = 0f;
        m_distToEndLine = 0f;
        m_nextCheckPoint = 0;
        m_raceEnded = false;
        m_raceStartTime = Time.time;
        m_lapStartTime = m_raceStartTime;
    }

    public void CompleteLap()
    {
        m_lapTimes.Add(GetCurrentLapTime());
        m_lapStartTime = Time.time;
        m_nextCheckPoint = 0;
    }

    public void EndRace(int rank)
    {
        m_raceTime = GetRaceTime();
        m_rank = rank;
        m_distToEndOfRace = 0f;
        m_distToEndLine = 0f;
        m_raceEnded = true;
    }

    private static int ToMs(float seconds)
    {
        return (int)(seconds * 1000f);
    }
}
