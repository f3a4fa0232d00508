using UnityEngine;

/// <summary>
/// An AI's driving, numbered in the race's AI manager: while driving is on, it steers its vehicle
/// each frame by the steer it wants, toward where the ideal line goes next.
/// </summary>
public class RcVirtualController : RcController
{
    protected float m_fWantedSteer;

    private RcMultiPath m_path;

    public int AIIndex { get; set; }

    public bool IsDrivingEnabled { get; private set; }

    public void SetDrivingEnabled(bool enabled)
    {
        IsDrivingEnabled = enabled;
        m_path = RcMultiPath.GetIdealPath();
    }

    public virtual void Turn()
    {
        GetVehicle().Turn(m_fWantedSteer, false);
    }

    private void Update()
    {
        if (IsDrivingEnabled && m_path != null)
        {
            Transform vehicle = GetVehicle().transform;
            Vector3 next = vehicle.InverseTransformPoint(m_path.GetNextPoint(vehicle.position));
            // Full steer from a quarter turn away.
            m_fWantedSteer = Mathf.Clamp(Mathf.Atan2(next.x, next.z) * 2f / Mathf.PI, -1f, 1f);
            Turn();
        }
    }
}
