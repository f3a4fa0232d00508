// Interim: the members the race flow calls, until MenuHDPlayerRaceHUD.cs comes into the build (HUD issue).
using UnityEngine;

public class MenuHDPlayerRaceHUD : MonoBehaviour
{
    [SerializeField]
    private HUDCountdownHD m_countdown;
    [SerializeField]
    private HUDRadarHD m_radar;

    public HUDCountdownHD Countdown { get { return m_countdown; } set { m_countdown = value; } }
    public HUDRadarHD Radar { get { return m_radar; } set { m_radar = value; } }
    public bool IsRaceStarted { get; private set; }
    public bool IsFinishShown { get; private set; }
    public float EndRaceTimer { get; private set; }

    public void StartRace()
    {
        IsRaceStarted = true;
    }

    public void EnterFinishRace()
    {
        IsFinishShown = true;
    }

    public void ExitFinishRace()
    {
        IsFinishShown = false;
    }

    public void SplitscreenEndRaceTimer(float timer)
    {
        EndRaceTimer = timer;
    }
}
