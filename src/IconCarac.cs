using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A selectable item of the kart selection (character, kart, hat, paint): its owner, icon and
/// renderers.
/// </summary>
public class IconCarac : MonoBehaviour
{
    public ECharacter Owner = ECharacter.NONE;
    public Sprite SpriteIcon;

    public virtual Renderer CaracRenderer
    {
        get { return null; }
    }

    public static int CompareName(IconCarac oItem1, IconCarac oItem2)
    {
        return string.Compare(oItem1.name, oItem2.name, StringComparison.Ordinal);
    }

    /// <summary>
    /// The state without its "new" mark: NEWLOCKED reads as LOCKED, NEWUNLOCKED as UNLOCKED.
    /// </summary>
    public static UnlockableItemSate SuppressNewState(UnlockableItemSate state)
    {
        switch (state)
        {
            case UnlockableItemSate.NEWLOCKED:
                return UnlockableItemSate.LOCKED;
            case UnlockableItemSate.NEWUNLOCKED:
                return UnlockableItemSate.UNLOCKED;
            default:
                return state;
        }
    }

    /// <summary>
    /// Every renderer under this item except its main one.
    /// </summary>
    public List<Renderer> InitOtherRenderers()
    {
        List<Renderer> renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
        renderers.Remove(CaracRenderer);
        return renderers;
    }
}
