using System;
using UnityEngine;

/// <summary>
/// A pie or a spell turned the kart upside down: its driver loses control until the effect ends, then
/// blinks, invulnerable for a while. The HUDs are told when it starts.
/// </summary>
public class UpsideDownBonusEffect : BonusEffect
{
    public static Action<Driver> OnLaunch;

    public override void Start()
    {
        m_iAnimParameter = Animator.StringToHash("UpsideDown");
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
