using UnityEngine;

/// <summary>
/// The kinematic vehicle physics: a teleport puts the vehicle at once where it is told.
/// </summary>
public class RcKinematicPhysic : RcVehiclePhysic
{
    public void Teleport(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
    }
}
