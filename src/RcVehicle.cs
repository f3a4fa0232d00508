using System;
using UnityEngine;

/// <summary>
/// A vehicle of the race: who controls it, its race statistics and its camera. The physics is not
/// simulated here: the vehicle keeps the state its callers set.
/// </summary>
public class RcVehicle : MonoBehaviour
{
    public enum ControlType
    {
        Human,
        AI,
        Net
    }

    public ControlType m_eControlType = ControlType.AI;

    [SerializeField]
    private GameObject m_attachedCamera;

    private readonly RcVehicleRaceStats m_raceStats = new RcVehicleRaceStats();
    private int m_vehicleId;
    private bool m_locked = true;
    private bool m_autoPilot;

    public event Action<RcVehicle> OnRaceEnded;

    public RcVehicleRaceStats RaceStats
    {
        get { return m_raceStats; }
    }

    public GameObject AttachedCamera
    {
        get { return m_attachedCamera; }
        set { m_attachedCamera = value; }
    }

    public bool IsLocked
    {
        get { return m_locked; }
    }

    public bool IsAutoPilot
    {
        get { return m_autoPilot; }
    }

    public ControlType GetControlType()
    {
        return m_eControlType;
    }

    public void SetControlType(ControlType controlType)
    {
        m_eControlType = controlType;
    }

    public int GetVehicleId()
    {
        return m_vehicleId;
    }

    public void SetVehicleId(int vehicleId)
    {
        m_vehicleId = vehicleId;
    }

    public void SetLocked(bool locked)
    {
        m_locked = locked;
    }

    public void SetAutoPilot(bool autoPilot)
    {
        m_autoPilot = autoPilot;
    }

    public RcVehiclePhysic GetVehiclePhysic()
    {
        return GetComponent<RcVehiclePhysic>();
    }

    /// <summary>
    /// The vehicle crossed the finish line of its last lap (RcRace tells it).
    /// </summary>
    public void EndRace(int rank)
    {
        m_raceStats.EndRace(rank);
        OnRaceEnded?.Invoke(this);
    }
}
