using UnityEngine;

/// <summary>
/// A diamond dropped on the track, behind the launcher or thrown ahead of it: the first kart that
/// touches it spins.
/// </summary>
public class DiamondBonusEntity : BonusEffectEntity
{
    [SerializeField]
    private float m_throwDistance = 10f;

    public DiamondBonusEntity()
    {
        BonusEffect = EBonusEffect.BONUSEFFECT_SPIN;
    }

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        float distance = behind ? 2f : m_throwDistance;
        m_transform.position = Launcher.transform.position + direction.normalized * distance + deltaPos;
        m_state = BONUS_STATE.BONUS_ONGROUND;
    }

    protected override void OnGoodLayerCollision(GameObject other)
    {
        Kart kart = FindKart(other);
        if (kart != null && CanBeHit(kart))
        {
            base.OnGoodLayerCollision(other);
        }
        NetDestroy(true);
    }
}
