using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item effects of one kart, one of each: those its prefab holds, and the others added with
/// their default values. They are ready once loaded, at the kart's start.
/// </summary>
public class BonusEffectMgr : MonoBehaviour
{
    private static readonly Dictionary<EBonusEffect, Type> s_effectTypes = new Dictionary<EBonusEffect, Type>
    {
        { EBonusEffect.BONUSEFFECT_JUMP, typeof(JumpBonusEffect) },
        { EBonusEffect.BONUSEFFECT_BOOST, typeof(BoostBonusEffect) },
        { EBonusEffect.BONUSEFFECT_ATTRACTED, typeof(ParfumeBonusEffect) },
        { EBonusEffect.BONUSEFFECT_SLEPT, typeof(NapBonusEffect) },
        { EBonusEffect.BONUSEFFECT_SPIN, typeof(SpinBonusEffect) },
        { EBonusEffect.BONUSEFFECT_UPSIDE_DOWN, typeof(UpsideDownBonusEffect) },
        { EBonusEffect.BONUSEFFECT_LEVITATE, typeof(LevitateBonusEffect) }
    };

    private readonly Dictionary<EBonusEffect, BonusEffect> m_effects = new Dictionary<EBonusEffect, BonusEffect>();

    private Kart m_target;

    public bool AreEffectsLoaded { get; private set; }

    public Kart Target
    {
        get
        {
            if (m_target == null)
            {
                m_target = GetComponent<Kart>();
            }
            return m_target;
        }
    }

    private void Awake()
    {
        BonusEffect[] held = GetComponentsInChildren<BonusEffect>(true);
        foreach (KeyValuePair<EBonusEffect, Type> effectType in s_effectTypes)
        {
            BonusEffect effect = Array.Find(held, candidate => candidate.GetType() == effectType.Value);
            if (effect == null)
            {
                effect = (BonusEffect)gameObject.AddComponent(effectType.Value);
            }
            m_effects[effectType.Key] = effect;
        }
        AreEffectsLoaded = true;
    }

    public BonusEffect GetBonusEffect(EBonusEffect effect)
    {
        return m_effects[effect];
    }

    public void ActivateBonusEffect(EBonusEffect effect)
    {
        m_effects[effect].DoActivate();
    }
}
