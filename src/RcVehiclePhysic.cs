using UnityEngine;

/// <summary>
/// A vehicle's physics. Nothing is simulated here: it keeps whether control is on.
/// </summary>
public class RcVehiclePhysic : MonoBehaviour
{
    public bool IsControlActive { get; private set; }

    public bool IsNetworkPhysics { get; private set; }

    public void SetControlActive(bool active)
    {
        IsControlActive = active;
    }

    public void InitNetworkPhysics()
    {
        IsNetworkPhysics = true;
    }
}
