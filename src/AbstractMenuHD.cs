/*
 * Base for a menu drawn on its own Canvas for one player. Init binds the canvas to a camera. Enter
 * and Exit bracket each showing: they add and remove the network listener when
 * RegisterNetworkEvents is true, and Exit saves the player's current selection so a later Enter
 * with useLastSelection can restore it. The input-action methods and OnNetworkEvent are empty
 * hooks for subclasses. Page changes are requested through the AskNextMenu and AskPreviousMenu
 * delegates that the owner assigns.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public abstract class AbstractMenuHD : MonoBehaviour
{
    #region Delegate

    public delegate void AskNext(PAGE menuPage, AbstractMenuHD askingMenu);
    public delegate void AskPrevious(AbstractMenuHD askingMenu);

    #endregion

    #region Public Properties

    /// <summary>
    /// -1 means no player. Exit then skips saving LastSelection, because it indexes the per-player
    /// selections by this id.
    /// </summary>
    public int PlayerId { get; set; } = -1;
    public Canvas MenuCanvas { get; private set; }
    public AskNext AskNextMenu { get; set; }
    public AskPrevious AskPreviousMenu { get; set; }
    public PlayerSelection LastSelection { get; set; }

    #endregion

    #region Protected Properties

    /// <summary>
    /// Subclasses override this with false to keep Enter and Exit away from the network listener.
    /// Enter adds the listener and Exit removes it, so the two calls stay paired.
    /// </summary>
    protected virtual bool RegisterNetworkEvents { get; } = true;

    #endregion

    #region Protected members

    protected MenuHDContainer m_container;
    protected PAGE m_nextPage;

    #endregion

    #region Public functions

    public virtual void Init(int playerId, Camera cam)
    {
        PlayerId = playerId;
        MenuCanvas = GetComponent<Canvas>();

        MenuCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        MenuCanvas.planeDistance = 0;
        MenuCanvas.worldCamera = cam;
    }

    public virtual void Enter(bool useLastSelection)
    {
        if (RegisterNetworkEvents)
        {
            GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);
        }
    }

    public virtual void Exit()
    {
        if (RegisterNetworkEvents)
        {
            GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, false);
        }

        // Store last position
        if (PlayerId >= 0)
        {
            // SelectButtonOnEnter and SelectTabOnEnter read this saved selection when Enter is
            // called with useLastSelection.
            LastSelection = GkEventSystem.Current.Selections[PlayerId];
        }
    }

    public virtual void OnSubmitAction()
    {

    }

    public virtual void OnCancelAction()
    {

    }

    public virtual void OnSecondaryAction()
    {

    }

    public virtual void OnTertiaryAction()
    {

    }

    public virtual void OnPauseAction()
    {

    }

    #endregion

    #region Protected functions

    protected virtual void OnNetworkEvent(GkNetMgr.Event evt)
    {

    }

    /// <summary>
    /// Picks the first entry in each array that is both active in the hierarchy and interactable.
    /// For selectables [hidden, non-interactable, ready], index 2 is chosen. If no entry qualifies,
    /// or the array is null or empty, nothing is selected for that array.
    /// </summary>
    protected virtual void EnterDefaultSelection(Selectable[] selectables, Toggle[] tabs)
    {
        if (selectables != null && selectables.Length > 0)
        {
            int defaultSelection = 0;
            while (defaultSelection < selectables.Length &&
                (!selectables[defaultSelection].isActiveAndEnabled || !selectables[defaultSelection].interactable))
            {
                defaultSelection++;
            }
            if (defaultSelection < selectables.Length)
            {
                GkEventSystem.Current.SelectButton(selectables[defaultSelection], 0);
            }
        }

        if (tabs != null && tabs.Length > 0)
        {
            int defaultTabSelection = 0;
            while (defaultTabSelection < tabs.Length &&
                   (!tabs[defaultTabSelection].isActiveAndEnabled || !tabs[defaultTabSelection].interactable))
            {
                defaultTabSelection++;
            }

            if (defaultTabSelection < tabs.Length)
            {
                GkEventSystem.Current.SelectTab(tabs[defaultTabSelection], 0);
            }
        }
    }

    /// <summary>
    /// Turns Horizontal or Vertical navigation into Explicit links to the neighbours in array
    /// order, with no wrap at the ends. Other modes are returned unchanged. In a vertical list of
    /// three, i = 0 gets only selectOnDown = array[1], and i = 2 gets only selectOnUp = array[1].
    /// </summary>
    protected Navigation GetSelectableNavigation<T>(T[] array, int i) where T : Selectable
    {
        Navigation.Mode mode = array[i].navigation.mode;
        if (mode != Navigation.Mode.Horizontal && mode != Navigation.Mode.Vertical)
        {
            // Return the navigation whatever it is
            return array[i].navigation;
        }
        else
        {
            Navigation nav = new Navigation() { mode = Navigation.Mode.Explicit };

            if (mode == Navigation.Mode.Horizontal)
            {
                if (i > 0)
                {
                    nav.selectOnLeft = array[i - 1];
                }

                if (i < array.Length - 1)
                {
                    nav.selectOnRight = array[i + 1];
                }
            }
            else if (mode == Navigation.Mode.Vertical)
            {
                if (i > 0)
                {
                    nav.selectOnUp = array[i - 1];
                }

                if (i < array.Length - 1)
                {
                    nav.selectOnDown = array[i + 1];
                }
            }

            return nav;
        }
    }

    protected void SelectButtonOnEnter(Selectable defaultButton, bool useLastSelection)
    {
        // Uses defaultButton when the caller doesn't want the old selection or no button was
        // saved.
        if (!useLastSelection || LastSelection.button == null)
        {
            GkEventSystem.Current.SelectButton(defaultButton, 0);
        }
        else
        {
            GkEventSystem.Current.SelectButton(LastSelection.button, 0);
        }
    }

    protected void SelectTabOnEnter(Toggle defaultTab, bool useLastSelection)
    {
        if (!useLastSelection)
        {
            GkEventSystem.Current.SelectTab(defaultTab, 0);
        }
        else
        {
            GkEventSystem.Current.SelectTab(LastSelection.tab, 0);
        }
    }

    #endregion
}
