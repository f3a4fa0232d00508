using Galnovo;
using UnityEngine;

/// <summary>
/// The item a kart holds, how many of it, and their launch; and the effects items have on the
/// kart.
/// </summary>
public class KartBonusMgr : MonoBehaviour
{
    /// <summary>
    /// Percent added to the duration of each item's effect (by BonusCategory), from the kart's
    /// customisation.
    /// </summary>
    [SerializeField]
    private int[] m_durationBonus = new int[System.Enum.GetValues(typeof(BonusCategory)).Length];

    private BonusCategory m_item;
    private int m_itemCount;
    private bool m_directionForced;
    private bool m_forcedBehind;
    private bool m_bonusUseActive = true;

    public BonusCategory Item
    {
        get { return m_item; }
    }

    /// <summary>
    /// How many of the item are left; 0 when the kart holds none.
    /// </summary>
    public int ItemCount
    {
        get { return m_itemCount; }
    }

    public BonusEffectMgr GetBonusEffectMgr()
    {
        return GetComponent<BonusEffectMgr>();
    }

    /// <summary>
    /// Gives the kart count items (at least one). A forced direction (1 behind, 0 ahead) is the
    /// direction of every launch; otherwise each launch says its own.
    /// </summary>
    public void SetItem(BonusCategory item, int count, int direction, bool forceDirection)
    {
        m_item = item;
        m_itemCount = Mathf.Max(count, 1);
        m_directionForced = forceDirection;
        m_forcedBehind = direction == 1;
    }

    /// <summary>
    /// A driver without control can't use its item.
    /// </summary>
    public void SetBonusUseActive(bool active)
    {
        m_bonusUseActive = active;
    }

    /// <summary>
    /// Launches one of the items held, ahead or behind; false when none was launched: no item,
    /// use not allowed, or a UFO while another one is in use.
    /// </summary>
    public bool LaunchItem(bool behind)
    {
        BonusMgr bonusMgr = Singleton<BonusMgr>.Instance;
        if (m_itemCount == 0 || !m_bonusUseActive || (m_item == BonusCategory.UFO && bonusMgr.IsUfoInUse))
        {
            return false;
        }
        if (m_directionForced)
        {
            behind = m_forcedBehind;
        }
        Kart kart = GetComponent<Kart>();
        int viewId = GkNetMgr.Instance.IsConnected ? bonusMgr.AcquireViewId() : 0;
        Vector3 direction = behind ? -kart.transform.forward : kart.transform.forward;
        m_itemCount--;
        bonusMgr.LaunchBonus(m_item, kart, behind, viewId, direction, Vector3.zero);
        return true;
    }

    public int GetBonusValue(BonusCategory item, EBonusCustomEffect effect)
    {
        return m_durationBonus[(int)item];
    }

    /// <summary>
    /// The master gives the kart's effects their network view, so their RPCs reach every player.
    /// </summary>
    public void AllocateBonusEffectsViewIds()
    {
        GkNetMgr.Instance.AllocateViewId(GetBonusEffectMgr().gameObject);
    }
}
