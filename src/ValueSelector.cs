/*
 * Selectable that steps through a list of text labels with left and right input, stopping at both
 * ends rather than wrapping around. Init sets the owning player id and the labels, and it must run
 * before the value is changed or shown, since both use the list. Each step updates the label and
 * arrow colours, triggers a bounce animation and dispatches the new index. Enter and Exit
 * optionally hook the input module's secondary move, which is forwarded only for the same player.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using Galnovo.Relays;

public class ValueSelector : Selectable
{
    /// <summary>
    /// An arrow is fully opaque when a step is possible in its direction, and at 30% alpha at a
    /// limit or while the selector is deselected.
    /// </summary>
    private static readonly Color ACTIVE_COLOR = new Color(1, 1, 1, 1);
    private static readonly Color INACTIVE_COLOR = new Color(1, 1, 1, 0.3f);

    [Header("Value selector")]
    [SerializeField, Tooltip("WARNING: only activate this boolean, if this value selector is used with secondary move")]
    protected bool m_useSecondaryMove;
    [SerializeField]
    protected bool m_autoUpdateLabel = true;
    [SerializeField]
    protected TextMeshProUGUI m_valueLabel;
    [SerializeField]
    protected Animator m_anim;

    [Header("Arrows (optional)")]
    [SerializeField]
    protected Image m_leftArrow;
    [SerializeField]
    protected Image m_rightArrow;

    protected int m_currentValue;
    public int Value
    {
        get { return m_currentValue; }
        set
        {
            m_currentValue = value;
            // Every set also rewrites the label, so the index must lie within m_valueTexts.
            m_valueLabel.text = m_valueTexts[m_currentValue];
        }
    }

    protected List<string> m_valueTexts;
    protected Relay<int> m_valueChangedRelay = new Relay<int>();
    /// <summary>
    /// Stays -1 until Init assigns the owning player.
    /// </summary>
    protected int m_playerId = -1;

    public void Init(int playerId, List<string> valueTexts)
    {
        m_playerId = playerId;
        m_valueTexts = valueTexts;
        // Keeps the previous index if it still fits the new list, otherwise resets to 0. For
        // example, index 4 with a 3-item list becomes 0. Either way the label is rewritten.
        Value = Value >= valueTexts.Count ? 0 : Value;
    }

    public void Enter()
    {
        if (m_useSecondaryMove)
        {
            // Each Enter should be matched by one Exit. Two Enters subscribe the handler twice, so
            // one move would step twice.
            GkInputModule.Instance.SecondaryMove += OnSecondaryMove;
        }
    }

    public void Exit()
    {
        if (m_useSecondaryMove)
        {
            GkInputModule.Instance.SecondaryMove -= OnSecondaryMove;
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        UpdateArrowsColors();
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (m_leftArrow != null)
            m_leftArrow.color = INACTIVE_COLOR;
        if (m_rightArrow != null)
            m_rightArrow.color = INACTIVE_COLOR;
    }

    public override void OnMove(AxisEventData eventData)
    {
        // Only left and right are handled, and base.OnMove is never called, so no direction moves
        // focus away from the selector.
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                OnMoveLeft();
                break;
            case MoveDirection.Right:
                OnMoveRight();
                break;
        }
    }

    public void RegisterOnValueChanged(Action<int> callback, bool state)
    {
        m_valueChangedRelay.RegisterListener(callback, state);
    }

    protected void OnSecondaryMove(int playerId, AxisEventData eventData)
    {
        if (playerId == m_playerId)
        {
            OnMove(eventData);
        }
    }

    protected void OnMoveLeft()
    {
        // At index 0 nothing happens: no change, no animation and no event.
        if (Value <= 0)
            return;

        Value--;
        UpdateArrowsColors();
        m_anim?.SetTrigger("BounceEffect");
        m_valueChangedRelay.Dispatch(m_currentValue);
    }

    protected void OnMoveRight()
    {
        // Stops at the last index; for example, 3 labels allow indices 0 to 2.
        if (Value >= m_valueTexts.Count - 1)
            return;

        Value++;
        UpdateArrowsColors();
        m_anim?.SetTrigger("BounceEffect");
        m_valueChangedRelay.Dispatch(Value);
    }

    protected void UpdateArrowsColors()
    {
        if (m_leftArrow != null)
            m_leftArrow.color = Value == 0 ? INACTIVE_COLOR : ACTIVE_COLOR;
        if (m_rightArrow != null)
            m_rightArrow.color = Value == m_valueTexts.Count - 1 ? INACTIVE_COLOR : ACTIVE_COLOR;
    }
}
