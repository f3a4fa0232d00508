using UnityEngine.UI;

/// <summary>
/// One player's current button and tab in the menus.
/// </summary>
public struct PlayerSelection
{
    public Selectable button;
    public Toggle tab;
}
