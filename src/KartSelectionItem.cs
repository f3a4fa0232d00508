using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the kart selection rows: a character, kart, hat or paint, with its icon and lock.
/// A locked item can only be browsed in the garage.
/// </summary>
public class KartSelectionItem : BetterButton
{
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private GameObject m_lock;

    public MenuHDKartSelection.KARTSELECT_TYPE Type { get; private set; }
    public IconCarac Carac { get; private set; }

    public bool IsLocked
    {
        get
        {
            GameSaveManager save = Galnovo.Singleton<GameSaveManager>.Instance;
            switch (Type)
            {
                case MenuHDKartSelection.KARTSELECT_TYPE.CHARACTER:
                    return IconCarac.SuppressNewState(save.GetCharacterState(Carac.Owner)) != UnlockableItemSate.UNLOCKED;
                case MenuHDKartSelection.KARTSELECT_TYPE.KART:
                    return IconCarac.SuppressNewState(save.GetKartState(Carac.Owner)) != UnlockableItemSate.UNLOCKED;
                case MenuHDKartSelection.KARTSELECT_TYPE.HAT:
                    return IsLockedState(save.GetHatState(Carac.name));
                default:
                    return IsLockedState(save.GetCustomState(Carac.name));
            }
        }
    }

    public void Init(MenuHDKartSelection.KARTSELECT_TYPE type, IconCarac carac)
    {
        Type = type;
        Carac = carac;
        if (m_icon != null)
        {
            m_icon.sprite = carac.SpriteIcon;
        }
    }

    /// <summary>
    /// Shows the lock, and takes a locked item out of the navigation outside the garage.
    /// </summary>
    public void Refresh()
    {
        bool locked = IsLocked;
        if (m_lock != null)
        {
            m_lock.SetActive(locked);
        }
        interactable = !locked || MenuHDKartSelection.Garage;
    }

    private static bool IsLockedState(EUnlockableState state)
    {
        return state == EUnlockableState.LOCKED || state == EUnlockableState.NEW_LOCKED;
    }
}
