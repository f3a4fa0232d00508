/*
 * Panel of eight player slots showing who is in the current network room. Free slots are labelled
 * as numbered AI players. It registers for network and menu-change events in Init, so those reach
 * it even while hidden. Room join and leave events are received only between Enter and Exit. A
 * room join rebuilds the slots from GkNetMgr.Players, or, when the panel is inactive, sets
 * m_needToInitializePlayers so the next Enter rebuilds them. On each menu change the slot root is
 * moved under the track or kart selection area.
 */
using Galnovo;
using System;
using Galnovo.Relays;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

public class MenuHDMultiplayerRoom : AbstractMenuHD
{
    [SerializeField]
    private RectTransform m_playersRoot;
    [SerializeField]
    private RectTransform m_rootTrackSelection;
    [SerializeField]
    private RectTransform m_rootKartSelection;

    [SerializeField]
    private MultiplayerRoomPlayer m_playerPrefab;

    /// <summary>
    /// Fixed set of eight slots. A slot is free when its RoomUserId is -1.
    /// </summary>
    private MultiplayerRoomPlayer[] m_players = new MultiplayerRoomPlayer[8];

    /// <summary>
    /// Set when room changes may have been missed, so that the next Enter rebuilds all slots.
    /// </summary>
    private bool m_needToInitializePlayers;

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        for (int i = 0; i < m_players.Length; i++)
        {
            m_players[i] = Instantiate(m_playerPrefab, m_playersRoot);
            m_players[i].Index = i;
            m_players[i].SetBackgroundColor(Color.black);
            SetPlayerAsAi(m_players[i]);
        }

        // Registered here rather than in Enter, so reparenting and network handling still happen
        // while the panel is hidden.
        MenuManager.RegisterOnChangeMenu(OnChangeMenu, true);
        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);
    }

    public override void Enter(bool useLastSelection)
    {
        // Room join and leave events are received only between Enter and Exit. Enter does not call
        // base.Enter.
        GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomEvent, true);

        if (m_needToInitializePlayers)
        {
            InitializePlayers();
        }
    }

    public override void Exit()
    {
        GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomEvent, false);
        // Join and leave events are not received after this point, so the slots must be rebuilt on
        // the next Enter.
        m_needToInitializePlayers = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false. This class registers OnNetworkEvent itself in Init.
    /// </summary>
    protected override bool RegisterNetworkEvents => false;

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.ROOM_JOINED:
                // Rebuilds now if visible. Otherwise the rebuild waits for the next Enter.
                if (IsMenuActive)
                {
                    InitializePlayers();
                }
                else
                {
                    m_needToInitializePlayers = true;
                } break;

            case GkNetMgr.Event.CONNECTION_LOST:
            case GkNetMgr.Event.DISCONNECTION_SUCCEEDED:
                // A hidden panel is marked for rebuild, and InitializePlayers then hides it when
                // no connection remains.
                if (!IsMenuActive)
                {
                    m_needToInitializePlayers = true;
                }
                break;
        }
    }

    private bool IsMenuActive => gameObject.activeInHierarchy;
    private void InitializePlayers()
    {
        m_needToInitializePlayers = false;

        bool isConnected = GkNetMgr.Instance.IsConnected;
        // The panel is shown only while connected. When disconnected, the slots are left
        // untouched.
        gameObject.SetActive(isConnected);

        if (!isConnected)
            return;

        // All slots are reset to AI first. Then each network player fills the first free slot, in
        // Players order.
        for (int i = 0; i < m_players.Length; i++)
        {
            SetPlayerAsAi(m_players[i]);
        }

        foreach (GkNetMgr.Player player in GkNetMgr.Instance.Players.Values)
        {
            AddNetPlayer(player);
        }
    }

    private void OnRoomEvent(int playerId, bool isEntering)
    {
        if (isEntering)
        {
            // A joining player is looked up in GkNetMgr.Players by the id from the event.
            AddNetPlayer(GkNetMgr.Instance.Players[playerId]);
        }
        else
        {
            RemoveNetPlayer(playerId);
        }
    }

    /// <summary>
    /// Returns the first slot whose RoomUserId matches, or null. Passing -1 finds the first free
    /// slot.
    /// </summary>
    private MultiplayerRoomPlayer FindFirstPlayerWithRoomUserId(int roomUserId)
    {
        for (int i = 0; i < m_players.Length; ++i)
        {
            if (m_players[i].RoomUserId == roomUserId)
            {
                return m_players[i];
            }
        }
        return null;
    }

    private void AddNetPlayer(GkNetMgr.Player netPlayer)
    {
        var firstPlayer = FindFirstPlayerWithRoomUserId(-1);
        firstPlayer.Player = netPlayer;
        firstPlayer.RoomUserId = netPlayer.RoomUserId;
        firstPlayer.PlayerUniqueId = netPlayer.OnlineId;
        firstPlayer.SetNickname(netPlayer.NickName);
        firstPlayer.SetBackgroundColor(netPlayer.Color);
    }

    private void RemoveNetPlayer(int roomUserId)
    {
        var player = FindFirstPlayerWithRoomUserId(roomUserId);
        // A leaving player's slot is turned back into an AI slot.
        SetPlayerAsAi(player);
    }

    private void SetPlayerAsAi(MultiplayerRoomPlayer player)
    {
        player.Player = null;
        player.RoomUserId = -1;
        // The label is the localized AI text, a space and the slot number counted from 1. For
        // example, slot Index 0 shows the text followed by " 1".
        player.SetNickname(Localization.instance.Get("MENU_AI") + " " + (player.Index + 1));
        player.SetBackgroundColor(Color.black);
    }

    private void OnChangeMenu(PAGE page)
    {
        // Track selection gets the slots under its own root, and every other page uses the kart
        // selection root.
        if (page == PAGE.TRACKSELECTION_MENU)
        {
            m_playersRoot.SetParent(m_rootTrackSelection);
        }
        else
        {
            m_playersRoot.SetParent(m_rootKartSelection);
        }

        // Zero offsets place the root's edges on its anchors inside the new parent.
        m_playersRoot.offsetMax = Vector2.zero;
        m_playersRoot.offsetMin = Vector2.zero;
    }
}
