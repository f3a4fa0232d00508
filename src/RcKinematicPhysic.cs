using UnityEngine;

/// <summary>
/// The kinematic vehicle physics: a teleport puts the vehicle at once where it is told; a death
/// collider touched makes the kart respawn.
/// </summary>
public class RcKinematicPhysic : RcVehiclePhysic
{
    [SerializeField]
    private LayerMask m_deathMask;

    public int DeathMaskValue
    {
        get { return m_deathMask.value; }
    }

    /// <summary>
    /// The layer of the death collider touched, or -1.
    /// </summary>
    public int TouchedKillLayer { get; private set; } = -1;

    public Collider TouchedKillCollider { get; private set; }

    public void Teleport(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        TouchedKillLayer = -1;
        TouchedKillCollider = null;
    }

    public void SetLinearVelocity(Vector3 velocity)
    {
        Rigidbody body = GetVehicleBody();
        if (body != null)
        {
            body.velocity = velocity;
        }
    }

    public void SetTouchedKillCol(int layer, Collider collider)
    {
        TouchedKillLayer = layer;
        TouchedKillCollider = collider;
    }
}
