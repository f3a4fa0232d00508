using Galnovo;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// A launched item that gives its effect to the kart it touches.
/// </summary>
public class BonusEffectEntity : BonusEntity, IGkNetRpc
{
    /// <summary>
    /// The effect given to the kart that is hit.
    /// </summary>
    public EBonusEffect BonusEffect;

    [SerializeField]
    private LayerMask m_goodLayers = 0;

    protected bool m_behind;

    protected Transform m_transform;

    protected virtual void Awake()
    {
        m_transform = transform;
    }

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        m_behind = behind;
    }

    public virtual bool OnRpc(byte rpcId, object[] p)
    {
        if (rpcId == GkNetRpc.GetRpcId("DoNetDestroy"))
        {
            DoNetDestroy();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows or hides the item and lets it be touched or not.
    /// </summary>
    public void SetActive(bool active)
    {
        foreach (Renderer itemRenderer in GetComponentsInChildren<Renderer>(true))
        {
            itemRenderer.enabled = active;
        }
        foreach (Collider itemCollider in GetComponentsInChildren<Collider>(true))
        {
            itemCollider.enabled = active;
        }
    }

    /// <summary>
    /// Destroys the item here and, when sync is asked in a network game, for the other players.
    /// </summary>
    public void NetDestroy(bool sync)
    {
        if (sync && GkNetMgr.Instance.IsConnected)
        {
            GkNetMgr.Instance.Rpc(this, "DoNetDestroy", RpcTarget.Others);
        }
        DoNetDestroy();
    }

    [PunRPC]
    private void DoNetDestroy()
    {
        if (m_state != BONUS_STATE.BONUS_DESTROYED)
        {
            DoDestroy();
        }
    }

    protected virtual void DoDestroy()
    {
        m_state = BONUS_STATE.BONUS_DESTROYED;
        Singleton<BonusMgr>.Instance.ReleaseBonus(this);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        DoOnTriggerEnter(other.gameObject, other.gameObject.layer, m_transform.position);
    }

    protected virtual void DoOnTriggerEnter(GameObject other, int otherlayer, Vector3 bonusPosition)
    {
        if (m_state != BONUS_STATE.BONUS_DESTROYED && (1 << otherlayer & (int)m_goodLayers) != 0)
        {
            OnGoodLayerCollision(other);
        }
    }

    /// <summary>
    /// The item touched a kart or another item: a kart gets the item's effect.
    /// </summary>
    protected virtual void OnGoodLayerCollision(GameObject other)
    {
        Kart kart = FindKart(other);
        if (kart != null)
        {
            kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(BonusEffect);
        }
    }

    public void PlayImpactParticles(GKResourcesManager.GKResources impact, Vector3 position)
    {
        if (GKResourcesManager.Instance != null)
        {
            GKResourcesManager.Instance.AcquireInstance(impact, position, true);
        }
    }

    protected static Kart FindKart(GameObject other)
    {
        Kart kart = other.GetComponentInChildren<Kart>();
        return kart != null ? kart : other.GetComponentInParent<Kart>();
    }

    /// <summary>
    /// A kart that an item can still hurt: not under perfume and not invulnerable.
    /// </summary>
    protected static bool CanBeHit(Kart kart)
    {
        BonusEffect perfume = kart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED);
        return !perfume.Activated && !kart.Driver.IsInvulnerable;
    }
}
