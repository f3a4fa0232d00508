/*
 * Base for tutorial menu buttons. Init stores the menu, caches the BetterButton and routes its
 * select and click events to the abstract OnSelect and OnSubmit, which subclasses implement.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class TutorialAbstractButton : MonoBehaviour
{
    protected MenuHDTutorial m_menu;

    public BetterButton Button { get; private set; }

    public virtual void Init(MenuHDTutorial menu)
    {
        m_menu = menu;
        Button = GetComponent<BetterButton>();

        Button.SelectAction.AddListener(OnSelect);
        Button.onClick.AddListener(OnSubmit);
    }

    protected abstract void OnSelect();

    protected abstract void OnSubmit();
}
