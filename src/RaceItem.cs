using Galnovo;
using UnityEngine;

/// <summary>
/// Something to pick up on the track: the vehicle that touches it takes it, and it is gone. A
/// human player earns the coins the item is worth.
/// </summary>
public class RaceItem : MonoBehaviour
{
    [SerializeField]
    private int m_coins = 0;

    public virtual void Awake()
    {
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        DoOnTriggerEnter(other.gameObject, other.gameObject.layer);
    }

    public virtual void DoOnTriggerEnter(GameObject other, int otherlayer)
    {
        RcVehicle vehicle = other != null ? other.GetComponentInChildren<RcVehicle>() : null;
        if (vehicle != null)
        {
            DoTrigger(vehicle);
        }
    }

    protected virtual void DoTrigger(RcVehicle pVehicle)
    {
        foreach (Renderer itemRenderer in GetComponentsInChildren<Renderer>())
        {
            itemRenderer.enabled = false;
        }
        foreach (Collider itemCollider in GetComponentsInChildren<Collider>())
        {
            itemCollider.enabled = false;
        }
        if (m_coins > 0 && pVehicle.GetControlType() == RcVehicle.ControlType.Human)
        {
            Singleton<GameSaveManager>.Instance.EarnCoins(m_coins, false, true);
        }
    }
}
