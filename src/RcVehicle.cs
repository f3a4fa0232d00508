using System;
using UnityEngine;

/// <summary>
/// A vehicle of the race: who controls it, its race statistics, its camera and what its
/// controller asks of it. The physics is not simulated here: the vehicle keeps the state its
/// callers set.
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

    private RcVehicleRaceStats m_raceStats;
    private int m_vehicleId;
    private bool m_locked = true;
    private bool m_autoPilot;
    private float m_steer;
    private Vector3 m_respawnPosition;
    private Quaternion m_respawnRotation = Quaternion.identity;

    public event Action<RcVehicle> OnRaceEnded;

    /// <summary>
    /// Raised when a lap is completed and the race goes on: the lap now run (from 1) and the
    /// race's lap count.
    /// </summary>
    public event Action<int, int> OnLapEnded;

    public RcVehicleRaceStats RaceStats
    {
        get
        {
            if (m_raceStats == null)
            {
                m_raceStats = new RcVehicleRaceStats(this);
            }
            return m_raceStats;
        }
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

    /// <summary>
    /// The steering its controller asks for, from -1 (left) to 1 (right); 0 while locked.
    /// </summary>
    public float Steer
    {
        get { return m_steer; }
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

    public virtual void SetLocked(bool locked)
    {
        m_locked = locked;
        if (locked)
        {
            m_steer = 0f;
        }
    }

    public void SetAutoPilot(bool autoPilot)
    {
        m_autoPilot = autoPilot;
    }

    public RcVehiclePhysic GetVehiclePhysic()
    {
        return GetComponentInParent<RcVehiclePhysic>();
    }

    /// <summary>
    /// Steers the wheels; a locked vehicle does not turn. The second argument says the value is
    /// already filtered by the controller.
    /// </summary>
    public void Turn(float steer, bool filtered)
    {
        if (!m_locked)
        {
            m_steer = Mathf.Clamp(steer, -1f, 1f);
        }
    }

    /// <summary>
    /// Where the vehicle is put back after a fall: where it started or last passed a checkpoint.
    /// </summary>
    public void SetRespawnPoint(Vector3 position, Quaternion rotation)
    {
        m_respawnPosition = position;
        m_respawnRotation = rotation;
    }

    protected Vector3 RespawnPosition
    {
        get { return m_respawnPosition; }
    }

    protected Quaternion RespawnRotation
    {
        get { return m_respawnRotation; }
    }

    /// <summary>
    /// RcRace tells it a lap begins: the first at the race's start, then each one completed with
    /// laps left to run.
    /// </summary>
    public void EndLap(int nbLaps)
    {
        OnLapEnded?.Invoke(RaceStats.GetNbLapCompleted(), nbLaps);
    }

    /// <summary>
    /// The vehicle crossed the finish line of its last lap (RcRace tells it).
    /// </summary>
    public void EndRace(int rank)
    {
        RaceStats.EndRace(rank);
        OnRaceEnded?.Invoke(this);
    }
}
