/*
 * Extends the standard Unity button with a serialized UnityEvent that is invoked each time the
 * button gains selection. The event fires after the base selection handling, so listeners see the
 * button already in its selected state.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class BetterButton : Button
{
    [System.Serializable]
    public class ButtonSelectedEvent : UnityEvent { }
    public ButtonSelectedEvent SelectAction
    {
        get { return m_selectAction; }
        set { m_selectAction = value; }
    }
    [SerializeField]
    private ButtonSelectedEvent m_selectAction = new ButtonSelectedEvent();

    protected BetterButton()
    {
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        // This runs on every selection, including selection by keyboard or pad navigation, not
        // only on clicks.
        m_selectAction.Invoke();
    }
}
