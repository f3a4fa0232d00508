// Interim: the members the race flow calls, until MenuHDCommonRaceHUD.cs comes into the build (HUD issue).
using System;
using UnityEngine;

public class MenuHDCommonRaceHUD : MonoBehaviour
{
    private Action m_resultsButtonPressed;

    public bool WaitForOtherPlayers { get; set; }
    public bool IsRaceStarted { get; private set; }
    public bool IsFinishShown { get; private set; }

    public void StartRace()
    {
        IsRaceStarted = true;
    }

    public void EnterFinishRace()
    {
        IsFinishShown = true;
    }

    public void RegisterToResultsButtonPressed(Action callback, bool register)
    {
        if (register)
        {
            m_resultsButtonPressed += callback;
        }
        else
        {
            m_resultsButtonPressed -= callback;
        }
    }

    public void OnResultsButtonPressed()
    {
        m_resultsButtonPressed?.Invoke();
    }
}
