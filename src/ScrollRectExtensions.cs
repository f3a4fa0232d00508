/*
 * Helpers for keeping a selected child of a scroll view in sight: a window-shift calculation for
 * indices, and a content position that brings a local point into view.
 */
using UnityEngine;
using UnityEngine.UI;
public static class ScrollRectExtensions
{
    public static int GetNewCenteredIndex(int selectedIndex, int centeredIndex, int windowSize)
    {
        // Moves the centre only by the distance the selection lies outside centre ± windowSize.
        // For example, selected 9, centre 5 and window 2 gives a new centre of 7; selections
        // inside the window leave it unchanged.
        if (selectedIndex > (centeredIndex + windowSize))
            centeredIndex += (selectedIndex - (centeredIndex + windowSize));
        else if (selectedIndex < (centeredIndex - windowSize))
            centeredIndex -= ((centeredIndex - windowSize) - selectedIndex);

        return centeredIndex;
    }

    public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, Vector2 localPosition)
    {
        Vector2 viewportLocalPosition = instance.viewport.localPosition;

        // An axis the ScrollRect cannot scroll stays at 0 in the result.
        float x = instance.horizontal ? -(viewportLocalPosition.x + localPosition.x) : 0;
        float y = instance.vertical ? -(viewportLocalPosition.y + localPosition.y) : 0;

        return new Vector2(x, y);
    }
}
