/*
 * A tutorial button tied to one controls type. Selecting it reports Type to the tutorial menu,
 * submitting it asks the menu to submit controls, and Init caches the first child text label,
 * including inactive children.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class TutorialControlsButton : TutorialAbstractButton
{
    public TutorialItem.CONTROLS_TYPE Type { get; set; }

    public TextMeshProUGUI Label { get; private set; }

    public override void Init(MenuHDTutorial menu)
    {
        base.Init(menu);

        Label = GetComponentInChildren<TextMeshProUGUI>(true);
    }

    protected override void OnSelect()
    {
        m_menu.OnSelectControlsItem(Type);
    }

    protected override void OnSubmit()
    {
        m_menu.OnSubmitControls();
    }
}
