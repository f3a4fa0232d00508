/*
 * Virtual controller that subtracts Influence from the wanted steering before turning.
 */
using UnityEngine;

public class GkVirtualController : RcVirtualController
{
    /// <summary>
    /// Defaults to 0, which leaves steering unchanged; it is hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public float Influence = 0.0f;

    public override void Turn()
    {
        GetVehicle().Turn(m_fWantedSteer - Influence, false);
    }
}
