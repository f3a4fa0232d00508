using UnityEngine;

/// <summary>
/// A vehicle's physics. Nothing is simulated here: it keeps the state its callers set (control,
/// dampings, wheels' layer, the body's velocity), and the body moves only when told to.
/// </summary>
public class RcVehiclePhysic : MonoBehaviour
{
    public float radius = 1.5f;
    public float m_DebugRelSpd;
    public float m_AddedMotorTorque;

    [SerializeField]
    private Rigidbody m_vehicleBody;

    private float m_velocityDampingEnd;
    private float m_yawDampingEnd;

    public bool IsControlActive { get; private set; } = true;

    public bool IsNetworkPhysics { get; private set; }

    public float VelocityDamping { get; private set; }

    public float YawDamping { get; private set; }

    public bool IsVelocityDamped
    {
        get { return Time.time < m_velocityDampingEnd; }
    }

    public bool IsYawDamped
    {
        get { return Time.time < m_yawDampingEnd; }
    }

    public void SetControlActive(bool active)
    {
        IsControlActive = active;
    }

    public void InitNetworkPhysics()
    {
        IsNetworkPhysics = true;
    }

    public Rigidbody GetVehicleBody()
    {
        if (m_vehicleBody == null)
        {
            m_vehicleBody = GetComponentInChildren<Rigidbody>();
        }
        return m_vehicleBody;
    }

    public Transform GetVehicleBodyTransform()
    {
        return GetVehicleBody().transform;
    }

    /// <summary>
    /// The wheels' colliders go to that layer (no collision while invulnerable).
    /// </summary>
    public void SetWheelsLayer(int layer)
    {
        foreach (RcWheel wheel in GetComponentsInChildren<RcWheel>())
        {
            if (wheel.Collider != null)
            {
                wheel.SetWheelsLayer(layer);
            }
        }
    }

    /// <summary>
    /// Brakes the vehicle with that force for that many seconds.
    /// </summary>
    public void EnableVelocityDamping(float damping, float duration)
    {
        VelocityDamping = damping;
        m_velocityDampingEnd = Time.time + duration;
    }

    /// <summary>
    /// Holds the vehicle's turning with that force for that many seconds.
    /// </summary>
    public void EnableYawDamping(float damping, float duration)
    {
        YawDamping = damping;
        m_yawDampingEnd = Time.time + duration;
    }
}
