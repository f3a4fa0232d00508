/*
 * Slider whose directional input changes its value only along its own axis, and only when no
 * neighbouring selectable exists in that direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BetterSlider : Slider
{
    public enum Axis
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Left-to-right and right-to-left sliders count as horizontal; every other direction counts as
    /// vertical.
    /// </summary>
    public Axis CurrentAxis => (direction == Direction.LeftToRight || direction == Direction.RightToLeft) ? Axis.Horizontal : Axis.Vertical;

    public override void OnMove(AxisEventData eventData)
    {
        // An inactive or non-interactable slider ignores movement entirely. base.OnMove is never
        // called, so no direction moves focus away from here.
        if(!IsActive() || !IsInteractable())
        {
            return;
        }

        switch(eventData.moveDir)
        {
            case MoveDirection.Left:
            if(CurrentAxis == Axis.Horizontal && FindSelectableOnLeft() == null)
                Set(ReverseValue ? value + StepSize : value - StepSize, true);
            break;

            case MoveDirection.Right:
            if(CurrentAxis == Axis.Horizontal && FindSelectableOnRight() == null)
                Set(ReverseValue ? value - StepSize : value + StepSize, true);
            break;

            case MoveDirection.Up:
            if(CurrentAxis == Axis.Vertical && FindSelectableOnUp() == null)
                Set(ReverseValue ? value - StepSize : value + StepSize, true);
            break;

            case MoveDirection.Down:
            if(CurrentAxis == Axis.Vertical && FindSelectableOnDown() == null)
                Set(ReverseValue ? value + StepSize : value - StepSize, true);
            break;
        }
    }

    /// <summary>
    /// True for right-to-left and top-to-bottom sliders, where moving left or down raises the value
    /// instead of lowering it.
    /// </summary>
    private bool ReverseValue => direction == Direction.RightToLeft || direction == Direction.TopToBottom;
    /// <summary>
    /// A whole-number slider steps by 1; otherwise it steps by a tenth of the range. For example, a
    /// range of 0 to 50 gives steps of 5.
    /// </summary>
    private float StepSize => (wholeNumbers) ? 1 : (maxValue - minValue) * 0.1f;
}
