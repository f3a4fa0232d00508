/*
 * Row in the multiplayer game list that shows one network room's name, game mode icon, player
 * count and join action, and forwards select and submit to the owning menu. Init must run once
 * before Show or UpdateNavigation, because it caches the button those rely on. Show can then be
 * called again to rebind the row to another room.
 */
using Galnovo;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MultiplayerGameListItem : MonoBehaviour, IComparable<MultiplayerGameListItem>
{
    [SerializeField] private Image m_rankIcon = null;
    [SerializeField] private Image m_rankRarity = null;
    [SerializeField] private TextMeshProUGUI m_pseudo = null;
    [SerializeField] private Image m_gameMode = null;
    [SerializeField] private TextMeshProUGUI m_nbSlotsTaken = null;
    [SerializeField] private TextMeshProUGUI m_gameState = null;
    [SerializeField] private Image m_connectionState = null;

    private MenuHDMultiplayerGameList m_menu;
    private GkNetMgr.Room m_room;

    public int Index { get; set; } = -1;
    public BetterButton Button { get; private set; }
    public RectTransform RectTransform { get; private set; }

    public void Init(MenuHDMultiplayerGameList menu)
    {
        m_menu = menu;
        Button = GetComponent<BetterButton>();

        RectTransform = GetComponent<RectTransform>();

        Button.SelectAction.AddListener(OnSelect);
        Button.onClick.AddListener(OnSubmit);
    }

    public void Show(GkNetMgr.Room room)
    {
        gameObject.SetActive(true);
        
        m_room = room;

        m_rankIcon.sprite = null;
        m_rankRarity.sprite = null;
        m_pseudo.text = room.Name;
        m_gameMode.sprite = UISprites.GameModeIcons[(int)room.GameModeType];
        // The player count uses the network manager's global maximum: for example, 3 players with
        // a maximum of 8 gives "3/8".
        m_nbSlotsTaken.text = room.NbPlayers + "/" + GkNetMgr.Instance.MaxPlayers;
        m_gameState.text = Localization.instance.Get("JOIN_FRIEND_ACTION");
        m_connectionState.sprite = m_connectionState.sprite;

        // Rooms that are not joinable get a non-interactable button.
        bool isJoinable = room.IsJoinable(true);

        Button.interactable = !isJoinable;
        Button.interactable = isJoinable;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateNavigation(MultiplayerGameListItem up, MultiplayerGameListItem down)
    {
        Navigation nav = Button.navigation;
        nav.mode = Navigation.Mode.Explicit;
        // A null neighbour leaves that direction without a target, so the ends of the list do not
        // wrap.
        nav.selectOnUp = up?.Button;
        nav.selectOnDown = down?.Button;
        Button.navigation = nav;
    }

    public int CompareTo(MultiplayerGameListItem other)
    {
        // Orders rows by room Id using string.Compare. Both rows must already have a room from
        // Show.
        return string.Compare(m_room.Id, other.m_room.Id);
    }

    private void OnDestroy()
    {
        Button.SelectAction.RemoveAllListeners();
        Button.onClick.RemoveAllListeners();
    }

    private void OnSelect()
    {
        // Plays the highlight trigger itself, then tells the menu which row is selected.
        GetComponent<Animator>().SetTrigger("Highlighted");
        m_menu.OnSelectItem(this);
    }

    private void OnSubmit()
    {
        m_menu.JoinRoom(m_room);
    }
}
