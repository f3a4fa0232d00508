using System;
using UnityEngine;

/// <summary>
/// The track presentation page: its "start race" button and, online, the timer before the start.
/// </summary>
public class MenuHDTrackPresentation : MonoBehaviour
{
    private Action m_startRaceButtonClick;

    public bool IsStartRaceButtonShown { get; private set; }

    public int Timer { get; private set; }

    public void RegisterStartRaceButtonClick(Action callback, bool register)
    {
        if (register)
        {
            m_startRaceButtonClick += callback;
        }
        else
        {
            m_startRaceButtonClick -= callback;
        }
    }

    public void ShowStartRaceButton(bool show)
    {
        IsStartRaceButtonShown = show;
    }

    public void SetTimer(int seconds)
    {
        Timer = seconds;
    }

    public void OnStartRaceButtonClick()
    {
        if (IsStartRaceButtonShown)
        {
            m_startRaceButtonClick?.Invoke();
        }
    }
}
