using UnityEngine;

/// <summary>
/// The kart a driver races: its driver and HUD, sounds and items.
/// </summary>
public class Kart : RcVehicle
{
    private bool m_enabled = true;

    public int DriverId { get; set; }

    public Driver Driver { get; set; }

    public bool IsRaceStarted { get; private set; }

    public MenuHDPlayerRaceHUD Hud
    {
        get { return Driver != null ? Driver.Hud : null; }
    }

    public KartSound KartSound
    {
        get { return GetComponent<KartSound>(); }
    }

    public KartBonusMgr GetBonusMgr()
    {
        return GetComponent<KartBonusMgr>();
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
}
