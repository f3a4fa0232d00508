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
    /// The split screen is not drawn here.
    /// </summary>
    public void SetViewportSize(int playerIndex)
    {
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
