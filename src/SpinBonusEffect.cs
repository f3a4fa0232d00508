using System;
using UnityEngine;

/// <summary>
/// The kart spins round after a hit: its driver loses control until the effect ends, then
/// blinks, invulnerable for a while. The HUDs are told when it starts.
/// </summary>
public class SpinBonusEffect : BonusEffect
{
    public static Action<Driver> OnLaunch;

    public override void Start()
    {
        m_iAnimParameter = Animator.StringToHash("Spin");
        base.Start();
    }

    public override void DoActivate()
    {
        base.DoActivate();
        Kart target = m_pBonusEffectMgr.Target;
        target.CancelDrift();
        target.Driver.SetControlActive(false);
        if (OnLaunch != null)
        {
            OnLaunch(target.Driver);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        Driver driver = m_pBonusEffectMgr.Target.Driver;
        driver.SetControlActive(true);
        driver.ActivateBlinkingInvulnerability();
    }
}
