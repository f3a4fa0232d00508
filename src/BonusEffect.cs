using UnityEngine;

/// <summary>
/// An effect an item has on a kart: activated, it lasts its duration, then it is deactivated.
/// While it lasts, the kart's animator holds the effect's parameter.
/// </summary>
public class BonusEffect : MonoBehaviour
{
    /// <summary>
    /// In seconds.
    /// </summary>
    public float EffectDuration = 2f;

    public bool InertiaVehicle;

    protected bool m_bStoppedByAnim;

    protected BonusEffectMgr m_pBonusEffectMgr;

    protected float m_fCurrentDuration;

    protected float m_fTimer;

    protected int m_iAnimParameter;

    protected int m_iAnimState;

    public bool Activated { get; private set; }

    protected virtual void Awake()
    {
        m_pBonusEffectMgr = GetComponentInParent<BonusEffectMgr>();
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (Activated)
        {
            m_fTimer += Time.deltaTime;
            if (m_fTimer >= m_fCurrentDuration)
            {
                Deactivate();
            }
        }
    }

    /// <summary>
    /// An effect still running when its kart goes leaves the kart as it was.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (Activated)
        {
            Deactivate();
        }
    }

    public virtual void SetDuration()
    {
        m_fCurrentDuration = EffectDuration;
    }

    /// <summary>
    /// Starts the effect, or starts it again from the beginning.
    /// </summary>
    public virtual void DoActivate()
    {
        SetDuration();
        m_fTimer = 0f;
        Activated = true;
        SetAnimParameter(true);
    }

    public virtual void Deactivate()
    {
        Activated = false;
        SetAnimParameter(false);
    }

    private void SetAnimParameter(bool value)
    {
        Animator animator = m_pBonusEffectMgr.Target.GetComponentInChildren<Animator>();
        if (m_iAnimParameter != 0 && animator != null)
        {
            animator.SetBool(m_iAnimParameter, value);
        }
    }
}
