/*
 * Extends the Unity event system to track a separate selected button and selected tab for each of
 * four players, and routes the per-player submit, cancel and move callbacks of the GkInputModule
 * on the same object to those selections. Primary moves either drive a slider or value selector or
 * walk the navigation links to the next usable button; secondary moves step between tabs.
 * Per-player lock counters suppress button or move handling, and a static relay notifies listeners
 * when a move changes a selection.
 */
using System;
using Galnovo;
using Galnovo.Relays;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GkEventSystem : EventSystem
{
    /// <summary>
    /// Static so listeners can register through RegisterOnChangeSelection without an instance;
    /// dispatched only by move handling, not by SelectButton, SelectTab or DeselectAll.
    /// </summary>
    private static Relay m_selectButtonRelay = new Relay(1, 0);
    /// <summary>
    /// Indexed directly by player id everywhere, so ids outside 0 to 3 throw.
    /// </summary>
    public PlayerSelection[] Selections
    {
        get;
    } = new PlayerSelection[4];
    /// <summary>
    /// Counters rather than flags: each lock adds one and each unlock removes one, clamped at zero,
    /// so nested locks need matching unlocks.
    /// </summary>
    private int[] m_moveInputsLocked = new int[4];
    private int[] m_buttonsInputsLocked = new int[4];
    private BaseEventData m_defaultEventData;
    public static GkEventSystem Current => (GkEventSystem)EventSystem.current;

    /// <summary>
    /// The array index is used as the player id, so sel must have at most four entries. Entries
    /// whose tab or button is null, inactive or not interactable leave that player's current
    /// selection untouched.
    /// </summary>
    public void ChangeSelections(PlayerSelection[] sel)
    {
        for (int x = 0; x < sel.Length; x++)
        {
            if (sel[x].tab != null && sel[x].tab.gameObject.activeSelf && sel[x].tab.interactable)
            {
                SelectTab(sel[x].tab, x);
            }

            if (sel[x].button != null && sel[x].button.gameObject.activeSelf && sel[x].button.interactable)
            {
                SelectButton(sel[x].button, x);
            }
        }
    }

    /// <summary>
    /// Tabs are switched off and buttons receive a deselect event before each slot is cleared.
    /// </summary>
    public void DeselectAll()
    {
        BaseEventData eventData = GetDefaultEventData();
        for (int i = 0; i < Selections.Length; i++)
        {
            if (Selections[i].tab != null)
            {
                Selections[i].tab.isOn = false;
                Selections[i].tab = null;
            }
            if (Selections[i].button != null)
            {
                ExecuteEvents.Execute(Selections[i].button.gameObject, eventData, ExecuteEvents.deselectHandler);
                Selections[i].button = null;
            }
        }
    }

    /// <summary>
    /// The player's previous button receives deselect before the new one receives select; a null
    /// button leaves the selection unchanged. Interactability is not checked here.
    /// </summary>
    public void SelectButton(Selectable button, int playerId = 0)
    {
        if (button == null)
        {
            return;
        }
        BaseEventData eventData = GetDefaultEventData();
        if (Selections[playerId].button)
        {
            Deselect(Selections[playerId].button, eventData);
        }
        Selections[playerId].button = button;
        Select(Selections[playerId].button, eventData);
    }

    /// <summary>
    /// Switching the previous toggle off before turning the new one on keeps a single tab on per
    /// player.
    /// </summary>
    public void SelectTab(Toggle tab, int playerId = 0)
    {
        if (tab == null)
        {
            return;
        }
        if (Selections[playerId].tab != null)
        {
            Selections[playerId].tab.isOn = false;
        }
        Selections[playerId].tab = tab;
        Selections[playerId].tab.isOn = true;
    }

    public bool IsButtonInputLocked(int playerId)
    {
        return m_buttonsInputsLocked[playerId] > 0;
    }

    public bool IsMoveInputLocked(int playerId)
    {
        return m_moveInputsLocked[playerId] > 0;
    }

    /// <summary>
    /// Example: lock, lock, unlock leaves the count at 1, so input stays locked; surplus unlocks
    /// stay at 0.
    /// </summary>
    public void LockButtonInput(int playerId, bool lockState)
    {
        m_buttonsInputsLocked[playerId] += (lockState ? 1 : -1);
        if (m_buttonsInputsLocked[playerId] < 0)
        {
            m_buttonsInputsLocked[playerId] = 0;
        }
    }

    public void LockAllButtonInputs(bool lockState)
    {
        for (int i = 0; i < m_buttonsInputsLocked.Length; i++)
        {
            LockButtonInput(i, lockState);
        }
    }

    public void LockMoveInput(int playerId, bool lockState)
    {
        m_moveInputsLocked[playerId] += (lockState ? 1 : -1);
        if (m_moveInputsLocked[playerId] < 0)
        {
            m_moveInputsLocked[playerId] = 0;
        }
    }

    public void LockAllMoveInputs(bool lockState)
    {
        for (int i = 0; i < m_moveInputsLocked.Length; i++)
        {
            LockMoveInput(i, lockState);
        }
    }

    public static void RegisterOnChangeSelection(Action callback, bool value)
    {
        m_selectButtonRelay.RegisterListener(callback, value, false);
    }

    protected override void Awake()
    {
        base.Awake();
        m_defaultEventData = new BaseEventData(this);
    }

    protected override void Start()
    {
        base.Start();
        GkInputModule inputHandler = GetComponent<GkInputModule>();
        // Delegate.Combine appends these handlers to any already subscribed instead of replacing
        // them.
        inputHandler.SubmitAction = (GkInputModule.ActionEvent)Delegate.Combine(inputHandler.SubmitAction, new GkInputModule.ActionEvent(OnSubmitAction));
        inputHandler.CancelAction = (GkInputModule.ActionEvent)Delegate.Combine(inputHandler.CancelAction, new GkInputModule.ActionEvent(OnCancelAction));
        inputHandler.PrimaryMove = (GkInputModule.MoveEvent)Delegate.Combine(inputHandler.PrimaryMove, new GkInputModule.MoveEvent(OnPrimaryMove));
        inputHandler.SecondaryMove = (GkInputModule.MoveEvent)Delegate.Combine(inputHandler.SecondaryMove, new GkInputModule.MoveEvent(OnSecondaryMove));
    }

    private void OnSubmitAction(int playerId, BaseEventData eventData)
    {
        // Data already marked used, for example by GkInputModule.ResetInputs, is ignored.
        if (eventData.used || m_buttonsInputsLocked[playerId] > 0)
        {
            return;
        }
        Selectable btn = Selections[playerId].button;
        if (btn != null && btn.IsInteractable() && btn.IsActive())
        {
            ExecuteEvents.Execute(btn.gameObject, eventData, ExecuteEvents.submitHandler);
        }
    }

    private void OnCancelAction(int playerId, BaseEventData eventData)
    {
        if (eventData.used || m_buttonsInputsLocked[playerId] > 0)
        {
            return;
        }
        Selectable btn = Selections[playerId].button;
        if (btn != null && btn.IsInteractable() && btn.IsActive())
        {
            ExecuteEvents.Execute(btn.gameObject, eventData, ExecuteEvents.cancelHandler);
        }
    }

    private void OnPrimaryMove(int playerId, AxisEventData axisEventData)
    {
        if (m_moveInputsLocked[playerId] > 0)
        {
            return;
        }
        Selectable btn = Selections[playerId].button;
        if (btn == null || !btn.IsActive())
        {
            return;
        }

        Selectable lastBtn = btn;
        BetterSlider slider = btn as BetterSlider;
        ValueSelector vSelector = btn as ValueSelector;

        bool isSliderOrSelector = slider != null || vSelector != null;
        if (isSliderOrSelector)
        {
            // In case the slider or selector doesn't change so we won't go back to button in the "if" below
            ExecuteEvents.Execute(btn.gameObject, axisEventData, ExecuteEvents.moveHandler);
        }

        BetterSlider.Axis moveDir = GetMoveDirectionAxis(axisEventData.moveDir);
        // A slider keeps moves along its own axis and is left by moves across it; a value selector
        // is left only by vertical moves.
        bool sliderAxisChanged = slider != null && moveDir != slider.CurrentAxis;
        bool selectAxisChanged = vSelector != null && moveDir == BetterSlider.Axis.Vertical;

        if (!isSliderOrSelector || sliderAxisChanged || selectAxisChanged)
        {
            // Follows navigation links in the move direction, skipping inactive or
            // non-interactable selectables, until a usable one or the end of the chain (null) is
            // reached.
            do
            {
                lastBtn = FindNextButton(axisEventData.moveDir, lastBtn);
            } while (lastBtn != null && (!lastBtn.IsInteractable() || !lastBtn.IsActive()));

            // With no usable neighbour the current button stays selected.
            if (lastBtn != null && lastBtn.IsInteractable() && lastBtn.IsActive())
            {
                Deselect(btn, axisEventData);
                Select(lastBtn, axisEventData);
                Selections[playerId].button = lastBtn;

                // Signal change of selection
                m_selectButtonRelay.Dispatch();
            }
        }
    }

    private void OnSecondaryMove(int playerId, AxisEventData axisEventData)
    {
        if (m_moveInputsLocked[playerId] > 0)
        {
            return;
        }
        Toggle activeTab = Selections[playerId].tab;
        if (activeTab == null)
        {
            return;
        }
        // Left steps left; any other direction steps right. Non-interactable toggles are skipped.
        do
        {
            if (axisEventData.moveDir == MoveDirection.Left)
            {
                activeTab = (Toggle)activeTab.FindSelectableOnLeft();
            }
            else
            {
                activeTab = (Toggle)activeTab.FindSelectableOnRight();
            }
        } while (activeTab != null && !activeTab.IsInteractable());
        if (activeTab != null && activeTab.IsInteractable())
        {
            // The tab is activated through a submit event rather than by setting isOn, so the
            // toggle's own submit handling decides its state.
            ExecuteEvents.Execute(activeTab.gameObject, axisEventData, ExecuteEvents.submitHandler);
            Selections[playerId].tab = activeTab;

            // Signal change of selection
            m_selectButtonRelay.Dispatch();
        }
    }

    private void Deselect(Selectable sel, BaseEventData eventData)
    {
        ExecuteEvents.Execute(sel.gameObject, eventData, ExecuteEvents.deselectHandler);
    }

    private void Select(Selectable sel, BaseEventData eventData)
    {
        ExecuteEvents.Execute(sel.gameObject, eventData, ExecuteEvents.selectHandler);
    }

    private BetterSlider.Axis GetMoveDirectionAxis(MoveDirection direction)
    {
        // None also maps to Vertical.
        return (direction == MoveDirection.Right || direction == MoveDirection.Left) ? BetterSlider.Axis.Horizontal : BetterSlider.Axis.Vertical;
    }

    private Selectable FindNextButton(MoveDirection moveDir, Selectable button)
    {
        switch (moveDir)
        {
            case MoveDirection.Right:
                return button.FindSelectableOnRight();
            case MoveDirection.Up:
                return button.FindSelectableOnUp();
            case MoveDirection.Left:
                return button.FindSelectableOnLeft();
            case MoveDirection.Down:
                return button.FindSelectableOnDown();
            default:
                return null;
        }
    }

    /// <summary>
    /// One shared instance is reset and reused on every call, so callers must not keep it across
    /// calls.
    /// </summary>
    private BaseEventData GetDefaultEventData()
    {
        m_defaultEventData.Reset();
        return m_defaultEventData;
    }
}
