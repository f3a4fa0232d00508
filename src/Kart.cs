using System;
using UnityEngine;

/// <summary>
/// The kart a driver races: its driver and HUD, sounds, effects and items, and its own state:
/// enabled, boost, drift jump and drift, respawn.
/// </summary>
public class Kart : RcVehicle
{
    public enum JumpState
    {
        NONE,
        JUMPING,
        DESCENDING,
        LANDING
    }

    private bool m_enabled = true;
    private float m_boostTimer;
    private bool m_attackBoost;
    private E_DriftOrientation m_wantedDrift = E_DriftOrientation.NONE;

    public Action OnBoost;

    public int DriverId { get; set; }

    public Driver Driver { get; set; }

    public bool IsRaceStarted { get; private set; }

    /// <summary>
    /// Set while a spring trap throws the kart in the air.
    /// </summary>
    public bool IsSpringTrap { get; set; }

    public JumpState CurrentJumpState { get; set; }

    public E_DriftOrientation DriftOrientation { get; private set; }

    public float BoostSpeedUp { get; private set; }

    public float BoostAcceleration { get; private set; }

    public int BoostLevel { get; private set; }

    public Transform Transform
    {
        get { return transform; }
    }

    public MenuHDPlayerRaceHUD Hud
    {
        get { return Driver != null ? Driver.Hud : null; }
    }

    public KartSound KartSound
    {
        get { return GetComponent<KartSound>(); }
    }

    public KartFxMgr FxMgr
    {
        get { return GetComponent<KartFxMgr>(); }
    }

    public KartAnim Anim
    {
        get { return GetComponent<KartAnim>(); }
    }

    public CameraShaker CameraShaker
    {
        get { return AttachedCamera != null ? AttachedCamera.GetComponent<CameraShaker>() : null; }
    }

    public KartBonusMgr BonusMgr
    {
        get { return GetComponent<KartBonusMgr>(); }
    }

    public KartBonusMgr GetBonusMgr()
    {
        return BonusMgr;
    }

    public bool IsEnabled()
    {
        return m_enabled;
    }

    public void Enable(bool enable)
    {
        m_enabled = enable;
    }

    public void StartRace()
    {
        IsRaceStarted = true;
    }

    public bool IsBoosting()
    {
        return m_boostTimer > 0f;
    }

    /// <summary>
    /// Under perfume, karts that hit it are knocked out.
    /// </summary>
    public bool HasPerfume()
    {
        return GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED).Activated;
    }

    /// <summary>
    /// An attacking boost (a lasagna) spins the karts it hits.
    /// </summary>
    public bool HasAttackBoost()
    {
        return IsBoosting() && m_attackBoost;
    }

    /// <summary>
    /// Speeds the kart up for duration seconds. With extend, a boost already running lasts that
    /// much longer instead of starting again.
    /// </summary>
    public void Boost(float speedUp, float duration, float acceleration, int level, bool attack, bool extend)
    {
        BoostSpeedUp = speedUp;
        BoostAcceleration = acceleration;
        BoostLevel = level;
        m_attackBoost = attack;
        m_boostTimer = extend && IsBoosting() ? m_boostTimer + duration : duration;
    }

    /// <summary>
    /// The drift button makes the kart hop; it drifts when it lands steering to one side.
    /// </summary>
    public void DriftJump()
    {
        CurrentJumpState = JumpState.JUMPING;
        DriftOrientation = E_DriftOrientation.NONE;
        m_wantedDrift = E_DriftOrientation.NONE;
    }

    public void DriftInTheAir(float steering, float driftTriggerThreshold)
    {
        if (CurrentJumpState != JumpState.NONE)
        {
            m_wantedDrift = OrientationOf(steering, driftTriggerThreshold, m_wantedDrift);
        }
    }

    /// <summary>
    /// Coming down, the side is kept only while the drift button is held.
    /// </summary>
    public void DriftStartDescending(float driftInputHeld, float steering, float driftTriggerThreshold)
    {
        CurrentJumpState = JumpState.DESCENDING;
        m_wantedDrift = driftInputHeld > 0f ? OrientationOf(steering, driftTriggerThreshold, m_wantedDrift) : E_DriftOrientation.NONE;
    }

    public void DriftLanding(float steering, float driftTriggerThreshold)
    {
        CurrentJumpState = JumpState.LANDING;
        DriftOrientation = OrientationOf(steering, driftTriggerThreshold, m_wantedDrift);
        m_wantedDrift = E_DriftOrientation.NONE;
    }

    public bool IsDrifting()
    {
        return DriftOrientation != E_DriftOrientation.NONE;
    }

    public void CancelDrift()
    {
        CurrentJumpState = JumpState.NONE;
        DriftOrientation = E_DriftOrientation.NONE;
        m_wantedDrift = E_DriftOrientation.NONE;
    }

    private static E_DriftOrientation OrientationOf(float steering, float threshold, E_DriftOrientation otherwise)
    {
        if (steering > threshold)
        {
            return E_DriftOrientation.RIGHT;
        }
        if (steering < -threshold)
        {
            return E_DriftOrientation.LEFT;
        }
        return otherwise;
    }

    public void TakePuzzlePiece(int index)
    {
        if (Hud != null)
        {
            Hud.Position.TakePuzzlePiece(index);
        }
    }

    /// <summary>
    /// Puts the kart back where it started or last passed a checkpoint, stopped, without boost or
    /// drift.
    /// </summary>
    public void DoRespawn()
    {
        RcKinematicPhysic physic = GetVehiclePhysic() as RcKinematicPhysic;
        if (physic != null)
        {
            physic.Teleport(RespawnPosition, RespawnRotation);
            physic.SetLinearVelocity(Vector3.zero);
        }
        m_boostTimer = 0f;
        IsSpringTrap = false;
        CancelDrift();
    }

    // A local kart that touched a death collider respawns.
    private void Update()
    {
        if (m_boostTimer > 0f)
        {
            m_boostTimer = Mathf.Max(0f, m_boostTimer - Time.deltaTime);
        }
        RcKinematicPhysic physic = GetVehiclePhysic() as RcKinematicPhysic;
        if (physic != null && physic.TouchedKillLayer >= 0 && Driver != null && Driver.IsLocal)
        {
            DoRespawn();
        }
    }
}
