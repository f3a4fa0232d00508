using UnityEngine;

/// <summary>
/// The kart falls asleep: it stops and its driver has no control until the nap ends.
/// </summary>
public class NapBonusEffect : BonusEffect
{
    /// <summary>
    /// The kart that sent the nap.
    /// </summary>
    public Kart Launcher;

    public NapBonusEffect()
    {
        EffectDuration = 3f;
    }

    public override void Start()
    {
        m_iAnimParameter = Animator.StringToHash("Nap");
        base.Start();
    }

    public override void DoActivate()
    {
        base.DoActivate();
        Kart target = m_pBonusEffectMgr.Target;
        target.CancelDrift();
        ((RcKinematicPhysic)target.GetVehiclePhysic()).SetLinearVelocity(Vector3.zero);
        target.Driver.SetControlActive(false);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        m_pBonusEffectMgr.Target.Driver.SetControlActive(true);
        Launcher = null;
    }
}
