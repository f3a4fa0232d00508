using UnityEngine;

/// <summary>
/// A kart's items and the effects they can have on it.
/// </summary>
public class KartBonusMgr : MonoBehaviour
{
    public BonusEffectMgr GetBonusEffectMgr()
    {
        return GetComponent<BonusEffectMgr>();
    }
}
