/*
 * Turns Unity's select, deselect, submit and cancel events on this object into relay dispatches.
 * Other code can then subscribe with plain Action callbacks instead of implementing the event
 * interfaces itself. Each event type has its own relay, and the handlers ignore the event data
 * they receive.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Galnovo.Relays;
using System;

public class UIEventHandler : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
{
    private Relay m_onSelectRelay = new Relay(1, 0);
    private Relay m_onDeselectRelay = new Relay(1, 0);
    private Relay m_onSubmitRelay = new Relay(1, 0);
    private Relay m_onCancelRelay = new Relay(1, 0);

    /// <summary>
    /// The flag is forwarded unchanged to the relay's RegisterListener; each of these four methods
    /// differs only in which relay it targets.
    /// </summary>
    public void RegisterOnSelect(Action callback, bool register) { m_onSelectRelay.RegisterListener(callback, register); }
    public void RegisterOnDeselect(Action callback, bool register) { m_onDeselectRelay.RegisterListener(callback, register); }
    public void RegisterOnSubmit(Action callback, bool register) { m_onSubmitRelay.RegisterListener(callback, register); }
    public void RegisterOnCancel(Action callback, bool register) { m_onCancelRelay.RegisterListener(callback, register); }

    #region UI Event Handler Methods
    /// <summary>
    /// Dispatches with no arguments, so a listener cannot tell which pointer or device caused the
    /// event.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        m_onSelectRelay.Dispatch();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        m_onDeselectRelay.Dispatch();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        m_onSubmitRelay.Dispatch();
    }

    public void OnCancel(BaseEventData eventData)
    {
        m_onCancelRelay.Dispatch();
    }
    #endregion
}
