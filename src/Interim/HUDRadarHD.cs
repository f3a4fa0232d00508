// Interim: the members the race flow calls, until HUDRadarHD.cs comes into the build (HUD issue).
using UnityEngine;

public class HUDRadarHD : MonoBehaviour
{
    public bool IsInRace { get; private set; }

    public void OnEnterRaceGameState()
    {
        IsInRace = true;
    }
}
