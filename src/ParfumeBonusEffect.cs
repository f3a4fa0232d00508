using UnityEngine;

/// <summary>
/// Perfume: while it lasts, the kart is not hit by pies, traps, naps or other karts.
/// </summary>
public class ParfumeBonusEffect : BonusEffect
{
    public ParfumeBonusEffect()
    {
        EffectDuration = 8f;
    }

    public override void Start()
    {
        m_iAnimParameter = Animator.StringToHash("Parfume");
        base.Start();
    }
}
