using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kart's camera: the current camera state, the switches between states, and the part of the
/// screen it fills in split screen.
/// </summary>
public class CameraBase : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;

    private readonly List<CamState> m_states = new List<CamState>();
    private ECamState m_currentState = ECamState.Follow;
    private Action<ECamState> m_transitionFinishedOnce;
    private bool m_inTransition;

    public ECamState CurrentState
    {
        get { return m_currentState; }
    }

    public Rect Viewport { get; private set; } = new Rect(0f, 0f, 1f, 1f);

    private void Awake()
    {
        m_states.AddRange(GetComponentsInChildren<CamState>(true));
        foreach (CamState camState in m_states)
        {
            camState.Init(m_target);
        }
    }

    /// <summary>
    /// Leaves the current state for the next one; the transition ends on the next frame.
    /// </summary>
    public void SwitchCamera(ECamState nextState, ECamState transition)
    {
        CamState current = m_states.Find(s => s.state == m_currentState);
        if (current != null)
        {
            current.Exit();
        }
        m_currentState = nextState;
        CamState next = m_states.Find(s => s.state == nextState);
        if (next != null)
        {
            next.Enter(transform, m_target);
        }
        m_inTransition = true;
    }

    public void RegisterTransitionFinishedOnce(Action<ECamState> callback)
    {
        m_transitionFinishedOnce += callback;
    }

    /// <summary>
    /// One local player fills the screen, two share it top and bottom, more take a quarter each.
    /// </summary>
    public void SetViewportSize(int playerIndex)
    {
        int nbPlayers = Galnovo.Singleton<GameConfigurator>.Instance.NbLocalPlayers;
        if (nbPlayers <= 1)
        {
            Viewport = new Rect(0f, 0f, 1f, 1f);
        }
        else if (nbPlayers == 2)
        {
            Viewport = new Rect(0f, playerIndex == 0 ? 0.5f : 0f, 1f, 0.5f);
        }
        else
        {
            Viewport = new Rect((playerIndex % 2) * 0.5f, playerIndex < 2 ? 0.5f : 0f, 0.5f, 0.5f);
        }
    }

    private void Update()
    {
        if (m_inTransition)
        {
            m_inTransition = false;
            Action<ECamState> callbacks = m_transitionFinishedOnce;
            m_transitionFinishedOnce = null;
            callbacks?.Invoke(m_currentState);
            return;
        }
        CamState current = m_states.Find(s => s.state == m_currentState);
        if (current != null)
        {
            ECamState next = current.Manage(Time.deltaTime);
            if (next != m_currentState)
            {
                SwitchCamera(next, ECamState.TransCut);
            }
        }
    }
}
