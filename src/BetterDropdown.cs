/*
 * Dropdown that reports a selectable to GkEventSystem.Current.SelectButton after the base handling
 * runs. On submit it reports the object the event system has selected, and on programmatic
 * selection it reports itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BetterDropdown : Dropdown
{
    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        GkEventSystem.Current.SelectButton(eventData.selectedObject.GetComponent<Selectable>());
    }

    public override void Select()
    {
        base.Select();
        GkEventSystem.Current.SelectButton(this);
    }
}
