/*
 * Boosts the target kart when it is activated. The base effect duration is lengthened by the
 * kart's LASAGNA DURATION bonus value, read as a percentage, and then the voice and the kart's
 * OnBoost callback fire.
 */
using UnityEngine;

public class BoostBonusEffect : BonusEffect
{
    [HideInInspector,SerializeField]
    public float SpeedUp;
    [HideInInspector, SerializeField]
    public float Acceleration;

    public int boostLevel = 1;

    /// <summary>
    /// SpeedUp and Acceleration start at zero here and are serialized but hidden from the
    /// inspector.
    /// </summary>
    public BoostBonusEffect()
    {
        SpeedUp = 0.0f;
        Acceleration = 0.0f;
        InertiaVehicle = false;
        m_bStoppedByAnim = false;
    }

    #region MonoBehaviour Members

    public override void OnDestroy()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    #endregion

    public override void DoActivate()
    {
        base.DoActivate();
        Kart kart = m_pBonusEffectMgr.Target;
        // For example, an EffectDuration of 2 and a bonus value of 50 give 2 + 50*2/100 = 3; a
        // bonus value of 0 keeps the base duration.
        float duration = EffectDuration + (m_pBonusEffectMgr.Target.GetBonusMgr().GetBonusValue(BonusCategory.LASAGNA, EBonusCustomEffect.DURATION)*EffectDuration)/100.0f;
        kart.Boost(SpeedUp, duration, Acceleration, boostLevel, true, false);
        kart.KartSound.PlayVoice(KartSound.EVoices.Good);

        // OnBoost is null when nothing has subscribed, so it is checked before the call.
        if (kart.OnBoost != null)
            kart.OnBoost();
    }
}
