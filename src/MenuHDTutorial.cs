/*
 * Drives a two-tab tutorial menu: a vertical list of controls entries and a list of bonus entries,
 * each of which can be opened into a detail view held by m_tutoContainer. The menu moves between a
 * LIST and a TUTO_DETAIL state for whichever tab is active. SetState toggles the canvases, footer
 * and container, and rewires button navigation to match. Init must run before Enter, because Enter
 * selects buttons whose Button property Init sets up. Buttons report selection and submit back
 * through the public OnSelect and OnSubmit methods, and the controls list scrolls to keep the
 * selected entry in view.
 */
using Galnovo;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;

public class MenuHDTutorial : AbstractMenuHD
{
    /// <summary>
    /// Number of bonus entries. It sizes m_bonusListNavigations, which InitBonusList walks by
    /// index, so the bonus button array must hold at least this many entries.
    /// </summary>
    private const int NB_BONUS_TYPE = 12;
    /// <summary>
    /// Window size passed to ScrollRectExtensions.GetNewCenteredIndex, and also the starting value
    /// of m_centeredIndex.
    /// </summary>
    private const int WINDOW_SIZE = 3;
    
    [SerializeField] private TutorialTabs m_tabs = null;
    [SerializeField] private TutorialTabsTexts m_tabsTexts = null;

    [Header("Content")]
    [SerializeField] private ScrollRect m_controlsScrollRect = null;
    [SerializeField] private Canvas m_controlsListCanvas = null;
    [SerializeField] private Canvas m_bonusListCanvas = null;
    [SerializeField] private TutorialItemContainer m_tutoContainer = null;

    [Header("Buttons")]
    [SerializeField] private ControlsButtons m_controlsButtons = null;
    [SerializeField] private BonusButtons m_bonusButtons = null;

    [Header("Footer")]
    [SerializeField] private GameObject m_submitButton = null;
    [SerializeField] private InfoBox m_infoBox = null;

    [Header("Filters for in-game")]
    [SerializeField] private GameObject[] m_filters = null;

    private STATE m_state;
    private TutorialItem.TUTORIAL_TYPE m_tutoType;
    private TutorialItem.CONTROLS_TYPE m_selectedControls;
    private TutorialItem.BONUS_TYPE m_selectedBonus;
    /// <summary>
    /// Navigation of each bonus button as it was configured before any rewiring. It is captured in
    /// InitBonusList and restored by SetBonusListNavigation after detail mode has replaced it with
    /// a left/right chain.
    /// </summary>
    private Navigation[] m_bonusListNavigations = new Navigation[NB_BONUS_TYPE];
    /// <summary>
    /// Last centered index. It is fed back into GetNewCenteredIndex on each scroll update, so each
    /// result depends on the previous one.
    /// </summary>
    private int m_centeredIndex = WINDOW_SIZE;

    [Serializable]
    private class TutorialTabs : EnumArray<TutorialItem.TUTORIAL_TYPE, Toggle>
    {
    }

    [Serializable]
    private class TutorialTabsTexts : EnumArray<TutorialItem.TUTORIAL_TYPE, TextMeshProUGUI>
    {
    }

    [Serializable]
    private class ControlsButtons : EnumArray<TutorialItem.CONTROLS_TYPE, TutorialControlsButton>
    {
    }

    [Serializable]
    private class BonusButtons : EnumArray<TutorialItem.BONUS_TYPE, TutorialBonusButton>
    {
    }

    private enum STATE
    {
        LIST,
        TUTO_DETAIL
    }

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        m_tutoContainer.Init(this);

        InitControlsList();
        InitBonusList();
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        
        SetLocalizationTexts();

        // The filters are shown only while the current game mode is an InGameGameMode.
        bool isInGame = GameManager.Instance.GameMode is InGameGameMode;

        for (int i = 0; i < m_filters.Length; i++)
        {
            m_filters[i].SetActive(isInGame);
        }

        SelectButtonOnEnter(m_controlsButtons[0].Button, useLastSelection);
        SelectTabOnEnter(m_tabs[0], useLastSelection);

        m_tabsTexts[0].text = Localization.instance.Get("MENU_TUTO_CONTROLS_TITLE");
        m_tabsTexts[1].text = Localization.instance.Get("MENU_TUTO_BONUS_TITLE");

        // Listeners are added on every Enter and removed in Exit, so Enter and Exit must stay
        // paired or the tab handlers would fire more than once per toggle.
        m_tabs[0].onValueChanged.AddListener(OnSelectControlsTab);
        m_tabs[1].onValueChanged.AddListener(OnSelectBonusTab);

        // Selections reset on each Enter, so reopening the menu starts from STEER and LASAGNA
        // rather than from the last viewed entries.
        m_selectedControls = TutorialItem.CONTROLS_TYPE.STEER;
        m_selectedBonus = TutorialItem.BONUS_TYPE.LASAGNA;

        // This must follow the selection reset above, because SetState reads m_selectedBonus and
        // may select the button for the selected entry.
        SetState(STATE.LIST, TutorialItem.TUTORIAL_TYPE.CONTROLS);

        StartCoroutine(FinishEnter());
    }

    /// <summary>
    /// Waits one frame, then recenters the controls list unless the menu object was deactivated
    /// during that frame.
    /// </summary>
    public IEnumerator FinishEnter()
    {
        yield return null;
        
        if (gameObject.activeSelf)
        {
            UpdateScrollRect();
        }
    }

    public override void Exit()
    {
        base.Exit();

        m_tabs[0].onValueChanged.RemoveListener(OnSelectControlsTab);
        m_tabs[1].onValueChanged.RemoveListener(OnSelectBonusTab);
    }

    public override void OnCancelAction()
    {
        // Cancel in the list leaves the menu. In detail it only starts hiding the container, and
        // the state returns to LIST later through OnFinishHidingDetails.
        if (m_state == STATE.LIST)
        {
            AskPreviousMenu.Invoke(this);
        }
        else
        {
            DelayBackToList();
        }
    }

    public void OnSelectControlsItem(TutorialItem.CONTROLS_TYPE controlsType)
    {
        m_selectedControls = controlsType;

        // In the list the selection is only remembered for OnSubmitControls. In detail the
        // container switches to the newly selected entry at once.
        if (m_state == STATE.TUTO_DETAIL)
        {
            m_tutoContainer.Show(PlayerGameEntities.TutoControlsItems[(int)controlsType]);
        }

        // Runs in both states so the list stays scrolled to the selection.
        UpdateScrollRect();
    }

    public void OnSelectBonusItem(TutorialItem.BONUS_TYPE bonusType)
    {
        m_selectedBonus = bonusType;

        TutorialItem bonusItem = PlayerGameEntities.TutoBonusItems[(int)bonusType];

        // The list view shows the selected bonus title in the info box, while the detail view
        // shows the full item.
        if (m_state == STATE.TUTO_DETAIL)
        {
            m_tutoContainer.Show(bonusItem);
        }
        else
        {
            m_infoBox.SetText(Localization.instance.Get(bonusItem.titleLocalizationKey));
        }
    }

    public void OnSubmitControls()
    {
        // Submit is ignored while a detail is already open.
        if (m_state == STATE.TUTO_DETAIL)
        {
            return;
        }

        // The state is set first so the container is active before Show is called on it.
        SetState(STATE.TUTO_DETAIL, TutorialItem.TUTORIAL_TYPE.CONTROLS);

        m_tutoContainer.Show(PlayerGameEntities.TutoControlsItems[(int)m_selectedControls]);
    }

    public void OnSubmitBonus()
    {
        if (m_state == STATE.TUTO_DETAIL)
        {
            return;
        }

        SetState(STATE.TUTO_DETAIL, TutorialItem.TUTORIAL_TYPE.BONUS);

        m_tutoContainer.Show(PlayerGameEntities.TutoBonusItems[(int)m_selectedBonus]);
    }

    public void OnFinishHidingDetails()
    {
        // Returns to the list for the same tab that was open.
        SetState(STATE.LIST, m_tutoType);
    }

    private void InitControlsList()
    {
        // Each controls button's Type is its index, so button order must match CONTROLS_TYPE
        // order.
        for (int i = 0; i < m_controlsButtons.Length; i++)
        {
            m_controlsButtons[i].Init(this);
            m_controlsButtons[i].Type = (TutorialItem.CONTROLS_TYPE)i;
        }

        SetControlsListNavigation();
    }

    private void InitBonusList()
    {
        for (int i = 0; i < m_bonusListNavigations.Length; i++)
        {
            m_bonusButtons[i].Init(this);
            m_bonusButtons[i].Type = (TutorialItem.BONUS_TYPE)i;

            // Copied before any navigation rewiring so the original layout can be restored later.
            m_bonusListNavigations[i] = m_bonusButtons[i].Button.navigation;
        }
    }

    private void SetLocalizationTexts()
    {
        // Only the controls labels are localized here, each read by index from
        // PlayerGameEntities.TutoControlsItems.
        for (int i = 0; i < m_controlsButtons.Length; i++)
        {
            string text = Localization.instance.Get(PlayerGameEntities.TutoControlsItems[i].titleLocalizationKey);
            m_controlsButtons[i].Label.text = text;
        }
    }

    private void SetState(STATE newState, TutorialItem.TUTORIAL_TYPE newTutoType)
    {
        bool isList = newState == STATE.LIST;
        bool isControls = newTutoType == TutorialItem.TUTORIAL_TYPE.CONTROLS;

        // At most one list canvas is enabled at a time, and neither is enabled in the detail
        // state.
        m_controlsListCanvas.enabled = isList && isControls;
        m_bonusListCanvas.enabled = isList && !isControls;

        m_tutoContainer.gameObject.SetActive(!isList);

        m_submitButton.gameObject.SetActive(isList);
        // The info box appears only on the bonus list.
        m_infoBox.gameObject.SetActive(isList && !isControls);

        if (isList)
        {
            if (isControls)
            {
                SetControlsListNavigation();
            }
            else
            {
                SetBonusListNavigation();

                m_infoBox.SetText(Localization.instance.Get(PlayerGameEntities.TutoBonusItems[(int)m_selectedBonus].titleLocalizationKey));
            }
        }
        else
        {
            if (isControls)
            {
                SetControlsDetailNavigation();
            }
            else
            {
                SetBonusDetailNavigation();
            }
        }

        // This compares against m_tutoType before it is overwritten below. Focus therefore moves
        // only when the tab type changes, not when the state changes within the same tab.
        if (newTutoType != m_tutoType)
        {
            if (newTutoType == TutorialItem.TUTORIAL_TYPE.CONTROLS)
            {
                GkEventSystem.Current.SelectButton(m_controlsButtons[(int)m_selectedControls].Button);
            }
            else
            {
                GkEventSystem.Current.SelectButton(m_bonusButtons[(int)m_selectedBonus].Button);
            }
        }

        m_state = newState;
        m_tutoType = newTutoType;
    }

    /// <summary>
    /// Builds a vertical chain that wraps around: with four buttons, button 0 goes up to button 3
    /// and button 3 goes down to button 0.
    /// </summary>
    private void SetControlsListNavigation()
    {
        for (int i = 0; i < m_controlsButtons.Length; i++)
        {
            Navigation nav = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = i != 0 ? m_controlsButtons[i - 1].Button : m_controlsButtons[m_controlsButtons.Length - 1].Button,
                selectOnDown = i != m_controlsButtons.Length- 1 ? m_controlsButtons[i + 1].Button : m_controlsButtons[0].Button
            };

            m_controlsButtons[i].Button.navigation = nav;
        }
    }

    private void SetBonusListNavigation()
    {
        for (int i = 0; i < m_bonusListNavigations.Length; i++)
        {
            m_bonusButtons[i].Button.navigation = m_bonusListNavigations[i];
        }
    }

    private void SetControlsDetailNavigation()
    {
        SetDetailNavigation(m_controlsButtons.RawArray);
    }

    private void SetBonusDetailNavigation()
    {
        SetDetailNavigation(m_bonusButtons.RawArray);
    }

    /// <summary>
    /// Builds the same wrapping chain as the list, but on left/right, so in detail the selection
    /// steps through entries horizontally. Up and down are left unset.
    /// </summary>
    private void SetDetailNavigation<T>(T[] buttons) where T : TutorialAbstractButton
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            Navigation nav = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = i != 0 ? buttons[i - 1].Button : buttons[buttons.Length - 1].Button,
                selectOnRight = i != buttons.Length - 1 ? buttons[i + 1].Button : buttons[0].Button
            };

            buttons[i].Button.navigation = nav;
        }
    }

    private void OnSelectControlsTab(bool value)
    {
        // A toggle also fires with false when it is turned off. Only the newly turned-on tab acts,
        // and it keeps the current state.
        if (value)
        {
            SetState(m_state, TutorialItem.TUTORIAL_TYPE.CONTROLS);
        }
    }

    private void OnSelectBonusTab(bool value)
    {
        if (value)
        {
            SetState(m_state, TutorialItem.TUTORIAL_TYPE.BONUS);
        }
    }

    private void DelayBackToList()
    {
        m_tutoContainer.Hide();
    }

    private void UpdateScrollRect()
    {
        // GetNewCenteredIndex takes the selected controls index and the previous centered index,
        // and its result is kept for the next call.
        m_centeredIndex = ScrollRectExtensions.GetNewCenteredIndex((int)m_selectedControls, m_centeredIndex, WINDOW_SIZE);

        // An index past the end of the controls list is not scrolled to.
        if (m_centeredIndex < m_controlsButtons.Length)
        {
            Vector2 buttonLocalPosition = m_controlsButtons[m_centeredIndex].GetComponent<RectTransform>().localPosition;
            // Moves the content so that the centered button's local position is brought into view.
            m_controlsScrollRect.content.localPosition = m_controlsScrollRect.GetSnapToPositionToBringChildIntoView(buttonLocalPosition);
        }
    }
}
