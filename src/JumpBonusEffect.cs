/*
 * Gives the target kart an upward velocity when activated. A backward jump also cancels its drift,
 * removes driver control and pushes it back, and Deactivate gives control back and clears both
 * trap flags.
 */
using UnityEngine;

/// <summary>
/// The kart jumps: forward when its driver uses a spring, thrown backward when it drives onto a
/// spring trap.
/// </summary>
public class JumpBonusEffect : BonusEffect
{
    public bool BackwardJump;

    [SerializeField]
    private float m_jumpSpeed = 8f;

    [SerializeField]
    private float m_backwardSpeed = 10f;

    public JumpBonusEffect()
    {
        EffectDuration = 1f;
    }

    public override void Start()
    {
        m_iAnimParameter = Animator.StringToHash("Jump");
        base.Start();
    }

    public override void DoActivate()
    {
        base.DoActivate();
        Kart target = m_pBonusEffectMgr.Target;
        Vector3 velocity = Vector3.up * m_jumpSpeed;
        if (BackwardJump)
        {
            target.CancelDrift();
            target.Driver.SetControlActive(false);
            // With the default speeds this throw is 8 up and 10 against the kart's facing.
            velocity -= target.transform.forward * m_backwardSpeed;
        }
        ((RcKinematicPhysic)target.GetVehiclePhysic()).SetLinearVelocity(velocity);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        Kart target = m_pBonusEffectMgr.Target;
        if (BackwardJump)
        {
            target.Driver.SetControlActive(true);
            target.IsSpringTrap = false;
            // Reset so the next activation is a plain forward jump unless a trap sets it again.
            BackwardJump = false;
        }
    }
}
