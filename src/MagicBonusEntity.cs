/*
 * Launch chooses the target once from the race ranks and puts the spell 2 units above the
 * launcher. Then, each frame in BONUS_LAUNCHED, Update moves it toward that kart and destroys it
 * on arrival, or at once if no target was found.
 */
using Galnovo;
using UnityEngine;

/// <summary>
/// A magic spell that flies to the leader of the race and turns its kart upside down. Launched by
/// the leader, it goes to the second.
/// </summary>
public class MagicBonusEntity : BonusEffectEntity
{
    [SerializeField]
    private float m_speed = 40f;

    [SerializeField]
    private float m_hitDistance = 1.5f;

    private Kart m_target;

    public MagicBonusEntity()
    {
        BonusEffect = EBonusEffect.BONUSEFFECT_UPSIDE_DOWN;
    }

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        m_target = null;
        // A launcher at rank 0 aims at rank 1, and any other launcher aims at rank 0. If several
        // drivers match, the last one in the loop is kept.
        int targetRank = Launcher.RaceStats.GetRank() == 0 ? 1 : 0;
        foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
        {
            if (driver.Kart != Launcher && driver.Kart.RaceStats.GetRank() == targetRank)
            {
                m_target = driver.Kart;
            }
        }
        m_transform.position = Launcher.transform.position + Vector3.up * 2f + deltaPos;
    }

    protected virtual void Update()
    {
        if (m_state != BONUS_STATE.BONUS_LAUNCHED)
        {
            return;
        }
        if (m_target == null)
        {
            NetDestroy(true);
            return;
        }
        Vector3 toTarget = m_target.transform.position - m_transform.position;
        // Within m_hitDistance the spell ends even when CanBeHit refuses the kart.
        if (toTarget.magnitude <= m_hitDistance)
        {
            if (CanBeHit(m_target))
            {
                OnGoodLayerCollision(m_target.gameObject);
            }
            NetDestroy(true);
            return;
        }
        // The step is capped at the distance left, so the spell never passes the kart: at 40
        // units/s and 0.02 s it moves 0.8.
        m_transform.position += toTarget.normalized * Mathf.Min(m_speed * Time.deltaTime, toTarget.magnitude);
    }
}
