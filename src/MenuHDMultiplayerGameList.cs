/*
 * Shows a scrollable list of multiplayer rooms and handles joining one of them. On the Switch
 * local wireless network the list is GkNetMgr's room list, requested on entry, by the secondary
 * action and from Update. On other networks the list is the friends' rooms, rebuilt after a friend
 * search. Network events call UpdateRoomListItems, which reuses pooled list items, sorts them and
 * links their navigation. On local wireless a join is deferred: the room id is stored, Update
 * keeps requesting a fresh list, and the next ROOM_LIST_UPDATED joins the room only if it is still
 * listed and joinable.
 */
using System;
using System.Collections.Generic;
using Galnovo;
using Galnovo.Relays;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuHDMultiplayerGameList : AbstractMenuHD
{
    /// <summary>
    /// Used both as the window size passed to GetNewCenteredIndex and as the starting centred
    /// index.
    /// </summary>
    private const int WINDOW_SIZE = 3;
    private const int MINIMUM_INSTANTIATED_ROOMS = 10;
    [SerializeField]
    private MultiplayerGameListItem m_roomPrefab;
    [SerializeField]
    private TextMeshProUGUI m_titleLabel;
    [SerializeField]
    private ScrollRect m_scrollRect;
    [SerializeField]
    private Transform m_rootList;
    [SerializeField]
    private InputBarButton m_refreshButton;

    /// <summary>
    /// Pool of every item instantiated so far. It only grows, and items beyond the current room
    /// count are hidden rather than destroyed.
    /// </summary>
    private List<MultiplayerGameListItem> m_instantiatedRooms = new List<MultiplayerGameListItem>();
    /// <summary>
    /// Items currently showing a room, in sorted display order. Each item's Index equals its
    /// position in this list.
    /// </summary>
    private List<MultiplayerGameListItem> m_roomItems = new List<MultiplayerGameListItem>();

    private MultiplayerGameListItem m_selectedItem;
    /// <summary>
    /// Position in m_roomItems of the item the viewport is centred on.
    /// </summary>
    private int m_centeredIndex = WINDOW_SIZE;

    private bool m_isLocalSwitchNetwork;
    /// <summary>
    /// Id of the room to join once a fresh room list arrives, or null when no join is pending.
    /// Update keeps requesting the list while it is set.
    /// </summary>
    private string m_roomIdToJoinAfterRoomListUpdate;

    /// <summary>
    /// Passed to each loading popup so that dispatching it closes that popup.
    /// </summary>
    private Relay m_closePopupRelay = new Relay();

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        // The network type decides the list source, whether the refresh button is shown, and which
        // title is used.
        m_isLocalSwitchNetwork = GkNetMgr.Instance.Network == GkNetMgr.NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS;
        m_refreshButton.gameObject.SetActive(m_isLocalSwitchNetwork);
        m_titleLabel.text = (m_isLocalSwitchNetwork) ? Localization.instance.Get("MULTIPLAYER_JOIN_TITLE") : Localization.instance.Get("MULTIPLAYER_GAME_LIST_TITLE");

        if (m_isLocalSwitchNetwork)
        {
            // Clears any join left pending from an earlier visit, so the first list update does
            // not join a room.
            m_roomIdToJoinAfterRoomListUpdate = null;
            AskRequestRoomList();
        }
        else
        {
            // The resulting FRIEND_LIST_UPDATED event rebuilds the list.
            GkNetMgr.Instance.FindFriends();
        }
    }

    public override void OnCancelAction()
    {
        AskPreviousMenu(this);
    }

    public override void OnSecondaryAction()
    {
        // Only the local wireless network has a refresh button, so the secondary action does
        // nothing on other networks.
        if (m_isLocalSwitchNetwork)
        {
            AskRequestRoomList();
        }
    }

    public void OnSelectItem(MultiplayerGameListItem item)
    {
        m_selectedItem = item;

        // Get the new window index
        m_centeredIndex = ScrollRectExtensions.GetNewCenteredIndex(m_selectedItem.Index, m_centeredIndex, WINDOW_SIZE);

        // Moving the viewport
        if (m_centeredIndex < m_roomItems.Count)
        {
            // Takes the centred item's local position and converts it into a content position that
            // brings the item into view. The guard skips scrolling when the index is past the end,
            // for example with the starting value 3 and only two rooms.
            Vector2 newCenteredPosition = m_roomItems[m_centeredIndex].RectTransform.localPosition;
            m_scrollRect.content.localPosition = m_scrollRect.GetSnapToPositionToBringChildIntoView(newCenteredPosition);
        }
    }

    public void JoinRoom(GkNetMgr.Room room)
    {
        // The loading popup stays open until the relay is dispatched on join, entry failure,
        // connection loss or a failed deferred join.
        PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_CONNECTION_PROGRESS"),
                    PopupHD.POPUP_TYPE.LOADING, PopupHD.POPUP_PRIORITY.NETWORK, m_closePopupRelay);

        if (m_isLocalSwitchNetwork)
        {
            // Only records the room id. The join itself happens in JoinRoomAfterRoomListUpdate
            // after a fresh list arrives.
            RefreshRoomListAndTryJoining(room);
        }
        else
        {
            GkNetMgr.Instance.JoinRoom(room);
        }
    }

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_LOST:
                // Closes the loading popup before showing the error and returning to the game type
                // menu.
                m_closePopupRelay.Dispatch();
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"),
                    PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                MenuManager.OrderPreviousMenu(PAGE.GAMETYPE_MENU);
                break;

            case GkNetMgr.Event.DISCONNECTION_SUCCEEDED:
                m_closePopupRelay.Dispatch();
                break;

            case GkNetMgr.Event.CONNECTION_SUCCEEDED:
            case GkNetMgr.Event.CONNECTION_FAILED:
            case GkNetMgr.Event.ROOM_CREATION_FAILED:
                // These events need no handling in this menu.
                break;

            case GkNetMgr.Event.FRIEND_LIST_UPDATED:
                UpdateRoomListItems();
                break;

            case GkNetMgr.Event.ROOM_LIST_UPDATED:
                // Shows the refresh button again after AskRequestRoomList hid it. The button only
                // appears on local wireless.
                m_refreshButton.gameObject.SetActive(m_isLocalSwitchNetwork);
                // FriendList and RoomList don't update at the same time so we relaunch it if Friend list updated since we are using it
                if (Singleton<FriendManager>.Instance && GkNetMgr.Instance.Network == GkNetMgr.NetworkType.PHOTON_CLOUD)
                {
                    // The list is rebuilt later, in the FRIEND_LIST_UPDATED case.
                    GkNetMgr.Instance.FindFriends();
                }
                else
                {
                    UpdateRoomListItems();
                    // A pending join is attempted only after the items have been rebuilt from the
                    // new list.
                    if (m_roomIdToJoinAfterRoomListUpdate != null)
                    {
                        JoinRoomAfterRoomListUpdate();
                    }
                }
                break;

            case GkNetMgr.Event.ROOM_JOINED:
                m_closePopupRelay.Dispatch();

                // Set Game Mode
                Singleton<GameConfigurator>.Instance.GameModeType = GkNetMgr.Instance.CurrentRoom.GameModeType;

                // The game mode comes from the joined room, not from a local choice, and the menu
                // moves on to track selection.
                AskNextMenu(PAGE.TRACKSELECTION_MENU, this);
                break;

            case GkNetMgr.Event.ROOM_ENTRY_FAILED:
                m_closePopupRelay.Dispatch();
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_SERVER_CONNECTION_ERROR"),
                    PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                break;
        }
    }

    private void RefreshRoomListAndTryJoining(GkNetMgr.Room room)
    {
        // Update sees the id and requests the list once GkNetMgr is no longer busy, because
        // AskRequestRoomList does nothing while it is busy.
        m_roomIdToJoinAfterRoomListUpdate = room.Id;
    }

    private void JoinRoomAfterRoomListUpdate()
    {
        foreach (GkNetMgr.Room room in GkNetMgr.Instance.RoomsList)
        {
            // The room is looked up by id in the refreshed list. Finding it is not enough: it must
            // also pass IsJoinable(true).
            if (room.Id == m_roomIdToJoinAfterRoomListUpdate && room.IsJoinable(true))
            {
                m_roomIdToJoinAfterRoomListUpdate = null;
                GkNetMgr.Instance.JoinRoom(room);
                return;
            }
        }

        // The room has gone or cannot be joined. The pending id is cleared, the loading popup is
        // closed and an error is shown.
        m_roomIdToJoinAfterRoomListUpdate = null;
        m_closePopupRelay.Dispatch();
        PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_SERVER_CONNECTION_ERROR"),
            PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
    }

    private void UpdateRoomListItems()
    {
        List<GkNetMgr.Room> rooms = new List<GkNetMgr.Room>();

        if (m_isLocalSwitchNetwork)
        {
            rooms = GkNetMgr.Instance.RoomsList;
        }
        else
        {
            rooms = GkNetMgr.Instance.GetFriendsRooms();
        }

        // A null room list is treated as zero rooms.
        int roomCount = rooms?.Count ?? 0;

        m_roomItems.Clear();
        for (int i = 0; i < roomCount; ++i)
        {
            MultiplayerGameListItem item;

            // Pooled items are reused by position, and new ones are created under m_rootList only
            // when the pool is too small. Example: with 4 pooled items and 6 rooms, items 0 to 3
            // are reused and 2 are created; a later update with 2 rooms hides items 2 to 5.
            if (i < m_instantiatedRooms.Count)
            {
                item = m_instantiatedRooms[i];
            }
            else
            {
                item = Instantiate(m_roomPrefab, m_rootList);
                item.Init(this);

                m_instantiatedRooms.Add(item);
            }

            m_roomItems.Add(item);
            // Index is set here and reassigned after sorting, so it is the position in m_roomItems.
            item.Index = m_roomItems.Count - 1;
            // Binds the item to the room it now displays.
            item.Show(rooms[i]);
        }

        for (int i = roomCount; i < m_instantiatedRooms.Count; ++i)
        {
            m_instantiatedRooms[i].Hide();
        }

        // Sorting list
        m_roomItems.Sort();

        // Setting up navigation
        for (int i = 0; i < m_roomItems.Count; i++)
        {
            // Sibling order follows the sorted order, so the layout shows items in sorted order.
            m_roomItems[i].transform.SetSiblingIndex(i);
            m_roomItems[i].Index = i;

            // The first item has no previous neighbour and the last has no next one, so null is
            // passed at both ends.
            MultiplayerGameListItem prevItem = (i > 0) ? m_roomItems[i - 1] : null;
            MultiplayerGameListItem nextItem = (i < m_roomItems.Count - 1) ? m_roomItems[i + 1] : null;
            m_roomItems[i].UpdateNavigation(prevItem, nextItem);
        }

        if (m_roomItems.Count > 0)
        {
            // If we come back to the menu from another menu
            Selectable button = GkEventSystem.Current.Selections[0].button;
            // When player slot 0 has no selection, the first item is selected.
            if (button == null)
            {
                GkEventSystem.Current.SelectButton(m_roomItems[0].Button, 0);
            }
            else if (!button.gameObject.activeSelf)
            {
                // If an item dissapeared we try to select one around it

                int indexAbove = m_selectedItem.Index - 1;
                // The selected button has been deactivated, so the item above the previous
                // selection is tried first. Example: a selection with Index 3 tries item 2.
                // Otherwise the first item is selected.
                if (indexAbove > 0 && indexAbove < m_roomItems.Count)
                {
                    GkEventSystem.Current.SelectButton(m_roomItems[indexAbove].Button, 0);
                }
                else
                {
                    GkEventSystem.Current.SelectButton(m_roomItems[0].Button, 0);
                }
            }
        }
    }

    private void AskRequestRoomList()
    {
        // The request is skipped while GkNetMgr is busy. The refresh button stays hidden until
        // ROOM_LIST_UPDATED or Update shows it again.
        if (!GkNetMgr.Instance.IsBusy)
        {
            m_refreshButton.gameObject.SetActive(false);
            GkNetMgr.Instance.RequestRoomsList();
        }
    }

    private void Update()
    {
        // All polling below applies only to the local wireless network.
        if (!m_isLocalSwitchNetwork)
            return;

        if (m_roomIdToJoinAfterRoomListUpdate != null)
        {
            // While a join is pending, the list is requested again each time the manager becomes
            // idle, until ROOM_LIST_UPDATED clears the id.
            if (!GkNetMgr.Instance.IsBusy)
                AskRequestRoomList();
        }
        else if (!GkNetMgr.Instance.IsBusy && !m_refreshButton.gameObject.activeSelf)
        {
            // When nothing is pending and the manager is idle, the refresh button is shown again.
            m_refreshButton.gameObject.SetActive(true);
        }
    }

}
