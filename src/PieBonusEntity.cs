/*
 * Moves a launched pie in a straight line, or toward m_target when one is set, until it comes
 * within m_hitDistance of that kart, touches something, or outlives m_lifeTime. Launch gives it a
 * fresh Id, places it and announces it on OnLaunchRelay. Update advances it each frame, but only
 * while it is in the launched state. DoDestroy announces its end on OnDestroyRelay before the base
 * teardown runs, so listeners can follow each pie from launch to removal.
 */
using Galnovo.Relays;
using UnityEngine;

/// <summary>
/// A pie thrown ahead of or behind its launcher: it flies straight until it hits something or
/// its life ends. The radar follows the pies through the relays.
/// </summary>
public class PieBonusEntity : BonusEffectEntity
{
    public static Relay<PieBonusEntity> OnLaunchRelay = new Relay<PieBonusEntity>();
    public static Relay<PieBonusEntity> OnDestroyRelay = new Relay<PieBonusEntity>();

    /// <summary>
    /// Shared by all pies, so ids rise across every launch until ResetLastId puts them back to
    /// start at 1.
    /// </summary>
    private static int s_lastId;

    [SerializeField]
    private float m_speed = 30f;

    [SerializeField]
    private float m_lifeTime = 8f;

    [SerializeField]
    private float m_hitDistance = 1.5f;

    protected Vector3 m_direction;

    /// <summary>
    /// The kart the pie flies to, if any.
    /// </summary>
    protected Kart m_target;

    private float m_timer;

    public int Id { get; private set; }

    public bool IsBehind
    {
        get { return m_behind; }
    }

    public PieBonusEntity()
    {
        BonusEffect = EBonusEffect.BONUSEFFECT_UPSIDE_DOWN;
    }

    public static void ResetLastId()
    {
        s_lastId = 0;
    }

    public override void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        Id = ++s_lastId;
        m_target = null;
        m_timer = 0f;
        m_direction = direction.normalized;
        // Spawns the pie two units along its flight direction from the launcher, plus the given
        // offset.
        m_transform.position = Launcher.transform.position + m_direction * 2f + deltaPos;
        m_transform.rotation = Quaternion.LookRotation(m_direction);
        OnLaunchRelay.Dispatch(this);
    }

    protected virtual void Update()
    {
        if (m_state != BONUS_STATE.BONUS_LAUNCHED)
        {
            return;
        }
        m_timer += Time.deltaTime;
        if (m_timer > m_lifeTime)
        {
            NetDestroy(true);
            return;
        }
        if (m_target != null)
        {
            Vector3 toTarget = m_target.transform.position - m_transform.position;
            if (toTarget.magnitude <= m_hitDistance)
            {
                OnGoodLayerCollision(m_target.gameObject);
                return;
            }
            m_direction = toTarget.normalized;
        }
        // At the default speed of 30 and a 0.02 s frame, the pie moves 0.6 units per update.
        m_transform.position += m_direction * m_speed * Time.deltaTime;
    }

    protected override void OnGoodLayerCollision(GameObject other)
    {
        Kart kart = FindKart(other);
        // A pie never hits the kart that threw it.
        if (kart != null && kart == Launcher)
        {
            return;
        }
        // Any other contact, kart or not, still ends the pie; only a kart that CanBeHit accepts
        // receives the base effect.
        if (kart != null && CanBeHit(kart))
        {
            base.OnGoodLayerCollision(other);
        }
        NetDestroy(true);
    }

    protected override void DoDestroy()
    {
        OnDestroyRelay.Dispatch(this);
        base.DoDestroy();
    }
}
