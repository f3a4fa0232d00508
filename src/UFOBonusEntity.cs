using Galnovo;
using UnityEngine;

/// <summary>
/// A UFO sent to the leader of the race (the second when the leader sends it): the leader is
/// caught at once, lifted when the UFO is over it, and let go when the effect ends. Only one UFO
/// is in use at a time.
/// </summary>
public class UFOBonusEntity : BonusEffectEntity
{
    [SerializeField]
    private float m_speed = 40f;

    [SerializeField]
    private float m_height = 4f;

    private UFO m_ufo;

    private Kart m_target;

    public UFOBonusEntity()
    {
        BonusEffect = EBonusEffect.BONUSEFFECT_LEVITATE;
    }

    protected override void Awake()
    {
        base.Awake();
        m_ufo = GetComponentInChildren<UFO>(true);
    }

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        Singleton<BonusMgr>.Instance.IsUfoInUse = true;
        BonusDuration = Launcher.GetBonusMgr().GetBonusValue(BonusCategory.UFO, EBonusCustomEffect.DURATION);
        m_transform.position = Launcher.transform.position + Vector3.up * m_height + deltaPos;

        m_target = null;
        int targetRank = Launcher.RaceStats.GetRank() == 0 ? 1 : 0;
        foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
        {
            if (driver.Kart != Launcher && driver.Kart.RaceStats.GetRank() == targetRank)
            {
                m_target = driver.Kart;
            }
        }
        if (m_target == null)
        {
            NetDestroy(true);
            return;
        }
        BonusEffectMgr effects = m_target.GetBonusMgr().GetBonusEffectMgr();
        ((LevitateBonusEffect)effects.GetBonusEffect(BonusEffect)).Owner = m_ufo;
        effects.ActivateBonusEffect(BonusEffect);
    }

    protected virtual void Update()
    {
        if (m_state == BONUS_STATE.BONUS_DESTROYED || m_target == null)
        {
            return;
        }
        Vector3 toTarget = m_target.transform.position + Vector3.up * m_height - m_transform.position;
        float step = m_speed * Time.deltaTime;
        if (toTarget.magnitude <= step)
        {
            // Over its kart, the UFO stays there and lifts it.
            m_transform.position += toTarget;
            m_state = BONUS_STATE.BONUS_ONGROUND;
        }
        else
        {
            m_transform.position += toTarget.normalized * step;
        }
    }

    protected override void DoDestroy()
    {
        Singleton<BonusMgr>.Instance.IsUfoInUse = false;
        m_target = null;
        base.DoDestroy();
    }
}
