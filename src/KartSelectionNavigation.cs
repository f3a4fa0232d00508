/*
 * Builds the four rows of selectable items for one player and tracks the current choice in each
 * row. InitButtons must run first, because it creates the per-row lists that every other method
 * walks. InitNavigation then lets the caller set each item's links, and Enter picks a choice per
 * row and rewrites the up/down links. While entered, selecting an item updates its row's choice,
 * refreshes the vertical links and raises ChangeSelectedItem with all four choices; after Exit,
 * selections are ignored.
 */
using System;
using System.Collections.Generic;
using Galnovo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top part of the kart selection: one row of items per KARTSELECT_TYPE (characters, karts, hats,
/// paints). Left and right browse a row, up and down change rows; the item last selected in each
/// row is the player's choice.
/// </summary>
public class KartSelectionNavigation : MonoBehaviour
{
    /// <summary>
    /// Supplies an item's navigation from its row and index; only left and right survive, since
    /// UpdateVerticalNavigation overwrites mode, up and down.
    /// </summary>
    public delegate Navigation GetNavigation(Selectable[] array, int i);

    [SerializeField]
    private KartSelectionItem m_itemPrefab;
    [SerializeField, Tooltip("One parent per KARTSELECT_TYPE, in its order")]
    private Transform[] m_rows;

    /// <summary>
    /// Indexed by (int)KARTSELECT_TYPE, so the four slots and the m_rows parents must follow that
    /// enum's order.
    /// </summary>
    private readonly List<KartSelectionItem>[] m_items = new List<KartSelectionItem>[4];
    /// <summary>
    /// Each row's current choice; these drive the up/down links and GetSelectedCarac, and are empty
    /// until Enter.
    /// </summary>
    private readonly KartSelectionItem[] m_selected = new KartSelectionItem[4];
    private bool m_entered;

    public event Action<KartSelectionItem, MenuHDKartSelection.KartSelectionCarac> ChangeSelectedItem;

    public int PlayerId { get; set; }

    /// <summary>
    /// One item per character, kart, hat and paint of the game's lists.
    /// </summary>
    public void InitButtons()
    {
        AddItems(MenuHDKartSelection.KARTSELECT_TYPE.CHARACTER, PlayerGameEntities.CharacterList);
        AddItems(MenuHDKartSelection.KARTSELECT_TYPE.KART, PlayerGameEntities.KartList);
        AddItems(MenuHDKartSelection.KARTSELECT_TYPE.HAT, PlayerGameEntities.HatList);
        AddItems(MenuHDKartSelection.KARTSELECT_TYPE.CUSTOM, PlayerGameEntities.KartCustomList);
    }

    /// <summary>
    /// Links each row's items to their neighbours, and up/down to the selected item of the row
    /// above/below.
    /// </summary>
    public void InitNavigation(GetNavigation getNavigation)
    {
        for (int row = 0; row < m_items.Length; row++)
        {
            Selectable[] items = m_items[row].ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].navigation = getNavigation(items, i);
            }
        }
    }

    /// <summary>
    /// Selects the player's current choice in each row (the first usable item when there is none),
    /// then puts the cursor on the character row.
    /// </summary>
    public void Enter()
    {
        PlayerConfig config = Singleton<GameConfigurator>.Instance.GetPlayerConfig(PlayerId);
        for (int row = 0; row < m_items.Length; row++)
        {
            // Cleared so that a choice from an earlier Enter does not survive a change in locks.
            m_selected[row] = null;
            foreach (KartSelectionItem item in m_items[row])
            {
                item.Refresh();
                // Takes the first usable item, then moves to a usable item that matches the saved
                // config. For example, a row [locked, B, C] with C configured ends on C, while a
                // locked configured item leaves the choice on B.
                if (item.interactable && (m_selected[row] == null || IsPlayerChoice(item, config)))
                {
                    m_selected[row] = item;
                }
            }
        }
        // Must follow the loop, because the links point at the items just chosen.
        UpdateVerticalNavigation();
        // Set before the cursor moves, so OnSelectItem handles selection events from here on.
        m_entered = true;
        GkEventSystem.Current.SelectButton(m_selected[(int)MenuHDKartSelection.KARTSELECT_TYPE.CHARACTER], PlayerId);
    }

    public void Exit()
    {
        m_entered = false;
    }

    public T GetSelectedCarac<T>(MenuHDKartSelection.KARTSELECT_TYPE type) where T : IconCarac
    {
        // Only valid after Enter; T must be the carac type of the list that filled that row, or
        // the cast fails.
        return (T)m_selected[(int)type].Carac;
    }

    private void AddItems<T>(MenuHDKartSelection.KARTSELECT_TYPE type, List<T> caracs) where T : IconCarac
    {
        List<KartSelectionItem> items = new List<KartSelectionItem>();
        m_items[(int)type] = items;
        // A missing list still leaves an empty row, so later loops over m_items never meet null.
        if (caracs == null)
        {
            return;
        }
        foreach (T carac in caracs)
        {
            KartSelectionItem item = Instantiate(m_itemPrefab, m_rows[(int)type]);
            item.Init(type, carac);
            item.SelectAction.AddListener(() => OnSelectItem(item));
            items.Add(item);
        }
    }

    private static bool IsPlayerChoice(KartSelectionItem item, PlayerConfig config)
    {
        // Characters and karts match by owner; hats and paints match by the very object held in
        // the config.
        switch (item.Type)
        {
            case MenuHDKartSelection.KARTSELECT_TYPE.CHARACTER:
                return item.Carac.Owner == config.Character;
            case MenuHDKartSelection.KARTSELECT_TYPE.KART:
                return item.Carac.Owner == config.Kart;
            case MenuHDKartSelection.KARTSELECT_TYPE.HAT:
                return item.Carac == config.m_oHat;
            default:
                return item.Carac == config.m_oKartCustom;
        }
    }

    private void OnSelectItem(KartSelectionItem item)
    {
        if (!m_entered)
        {
            return;
        }
        // Recorded first, so the rebuilt links send up and down from the neighbouring rows to this
        // item.
        m_selected[(int)item.Type] = item;
        UpdateVerticalNavigation();

        MenuHDKartSelection.KartSelectionCarac caracs = new MenuHDKartSelection.KartSelectionCarac
        {
            character = GetSelectedCarac<CharacterCarac>(MenuHDKartSelection.KARTSELECT_TYPE.CHARACTER),
            kart = GetSelectedCarac<KartCarac>(MenuHDKartSelection.KARTSELECT_TYPE.KART),
            hat = GetSelectedCarac<BonusCustom>(MenuHDKartSelection.KARTSELECT_TYPE.HAT),
            custom = GetSelectedCarac<KartCustom>(MenuHDKartSelection.KARTSELECT_TYPE.CUSTOM)
        };
        ChangeSelectedItem?.Invoke(item, caracs);
    }

    private void UpdateVerticalNavigation()
    {
        for (int row = 0; row < m_items.Length; row++)
        {
            foreach (KartSelectionItem item in m_items[row])
            {
                Navigation nav = item.navigation;
                // Explicit mode makes Unity follow these links, and the left and right links set
                // by InitNavigation are kept.
                nav.mode = Navigation.Mode.Explicit;
                // The first row has no link up and the last row has no link down.
                nav.selectOnUp = row > 0 ? m_selected[row - 1] : null;
                nav.selectOnDown = row < m_items.Length - 1 ? m_selected[row + 1] : null;
                item.navigation = nav;
            }
        }
    }
}
