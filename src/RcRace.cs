using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race on the track: its laps and checkpoints, the vehicles that run it, their progress on
/// the ideal line, and the order in which they finish.
/// </summary>
public class RcRace : MonoBehaviour
{
    [SerializeField]
    private int m_nbLaps = 3;
    [SerializeField]
    private int m_nbCheckPoints;
    [SerializeField]
    private float m_endOfSplitScreenRaceTimeout = 20f;

    private readonly List<RcVehicle> m_vehicles = new List<RcVehicle>();
    private RcMultiPath m_idealPath;
    private int m_nbFinished;
    private bool m_started;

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

    /// <summary>
    /// Every vehicle on the track starts its first lap from where it stands.
    /// </summary>
    public void StartRace()
    {
        m_vehicles.Clear();
        m_vehicles.AddRange(FindObjectsOfType<RcVehicle>());
        m_idealPath = RcMultiPath.GetIdealPath();
        foreach (RcVehicle vehicle in m_vehicles)
        {
            vehicle.RaceStats.StartRace();
            vehicle.EndLap(m_nbLaps);
            vehicle.SetRespawnPoint(vehicle.transform.position, vehicle.transform.rotation);
        }
        m_nbFinished = 0;
        m_started = true;
        UpdateRanks();
    }

    /// <summary>
    /// A vehicle passed a checkpoint: it counts only when it is the next one of its lap. The
    /// vehicle will respawn there.
    /// </summary>
    public void CrossCheckPoint(RcVehicle vehicle, int checkPoint)
    {
        if (!m_started || vehicle.RaceStats.IsRaceEnded() || vehicle.RaceStats.GetNextCheckPoint() != checkPoint)
        {
            return;
        }
        vehicle.RaceStats.SetNextCheckPoint(checkPoint + 1);
        vehicle.SetRespawnPoint(vehicle.transform.position, vehicle.transform.rotation);
    }

    /// <summary>
    /// A vehicle crossed the start line: after passing every checkpoint it has one more lap; after
    /// the last one it has finished, ranked after the vehicles that finished before it.
    /// </summary>
    public void CrossStartLine(RcVehicle vehicle)
    {
        if (!m_started || vehicle.RaceStats.IsRaceEnded() || vehicle.RaceStats.GetNextCheckPoint() < m_nbCheckPoints)
        {
            return;
        }
        vehicle.RaceStats.CompleteLap();
        vehicle.SetRespawnPoint(vehicle.transform.position, vehicle.transform.rotation);
        if (vehicle.RaceStats.GetNbLapCompleted() > m_nbLaps)
        {
            vehicle.EndRace(m_nbFinished++);
        }
        else
        {
            vehicle.EndLap(m_nbLaps);
        }
        UpdateRanks();
    }

    private void Update()
    {
        if (m_started)
        {
            UpdateRanks();
        }
    }

    // On a track with an ideal line, each vehicle's distance to the end is measured on it. The
    // vehicles still racing are ranked after the finished ones, the nearest to the end first.
    private void UpdateRanks()
    {
        List<RcVehicle> racing = m_vehicles.FindAll(v => v != null && !v.RaceStats.IsRaceEnded());
        if (m_idealPath != null)
        {
            foreach (RcVehicle vehicle in racing)
            {
                float distToEndLine = m_idealPath.GetDistToEndLine(vehicle.transform.position);
                int lapsLeft = m_nbLaps - vehicle.RaceStats.GetNbLapCompleted();
                vehicle.RaceStats.SetDistToEndLine(distToEndLine);
                vehicle.RaceStats.SetDistToEndOfRace(distToEndLine + lapsLeft * m_idealPath.TotalLength);
            }
        }
        racing.Sort((a, b) => a.RaceStats.GetDistToEndOfRace().CompareTo(b.RaceStats.GetDistToEndOfRace()));
        for (int i = 0; i < racing.Count; i++)
        {
            racing[i].RaceStats.SetRank(m_nbFinished + i);
        }
    }
}
