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
        m_iAnimParameter = Animator.StringToHash(AnimParameter);
        base.Start();
    }

    protected virtual string AnimParameter
    {
        get { return "Spin"; }
    }

    public override void DoActivate()
    {
        base.DoActivate();
        Kart target = m_pBonusEffectMgr.Target;
        target.CancelDrift();
        target.Driver.SetControlActive(false);
        Launched(target.Driver);
    }

    // The HUDs listen to each effect's own event.
    protected virtual void Launched(Driver driver)
    {
        if (OnLaunch != null)
        {
            OnLaunch(driver);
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
