using UnityEngine;

/// <summary>
/// What drives a vehicle: a player's input or an AI. It sits on the driver, above its vehicle.
/// </summary>
public class RcController : MonoBehaviour
{
    private RcVehicle m_vehicle;

    public RcVehicle GetVehicle()
    {
        if (m_vehicle == null)
        {
            m_vehicle = GetComponentInChildren<RcVehicle>();
        }
        return m_vehicle;
    }
}
