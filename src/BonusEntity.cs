using Galnovo;
using UnityEngine;

/// <summary>
/// An item launched on the track, taken from its pool by the BonusMgr and given back when it
/// is destroyed.
/// </summary>
public class BonusEntity : MonoBehaviour
{
    public enum BONUS_STATE
    {
        BONUS_LAUNCHED,
        BONUS_ONGROUND,
        BONUS_DESTROYED
    }

    protected BONUS_STATE m_state = BONUS_STATE.BONUS_DESTROYED;

    /// <summary>
    /// Percent added to the duration of the effect, from the launcher's customisation.
    /// </summary>
    public int BonusDuration { get; protected set; }

    public Kart Launcher { get; private set; }

    public BONUS_STATE GetState()
    {
        return m_state;
    }

    public virtual void Launch(int launcherDriverId, bool behind, Vector3 direction, Vector3 deltaPos)
    {
        Launcher = Singleton<GameManager>.Instance.GameMode.GetKart(launcherDriverId);
        BonusDuration = 0;
        m_state = BONUS_STATE.BONUS_LAUNCHED;
    }
}
