/*
 * Lets the player pick single race or grand prix, then either creates a room or joins one. The
 * static Creating flag, set by the previous menu, decides which. Headers, info texts and plus
 * sprites change with it, and on non-local networks creating also shows a selector for the number
 * of private slots. Submitting a button records the chosen mode. Creating calls
 * GkNetMgr.CreateRoom with the selector value. Joining picks a random joinable room of that mode,
 * weighted by player count, or creates a room when the candidates hold no players. ROOM_JOINED
 * stores the chosen mode in GameConfigurator and moves on to track selection.
 */
using Galnovo;
using Galnovo.Relays;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class MenuHDMultiplayerGameMode : AbstractMenuHD
{
    /// <summary>
    /// Indexes the two EnumArray fields, one button and one text per value.
    /// </summary>
    private enum BUTTON { SINGLE_RACE, GRAND_PRIX }

    [Header("UI stuff")]
    [SerializeField]
    private ButtonArray m_buttons;
    [SerializeField]
    private ButtonTextArray m_buttonTexts;

    [SerializeField]
    private InfoBox m_infoBox;

    [Header("Join Header")]
    [SerializeField]
    private GameObject m_joinHeader;
    [SerializeField]
    private TextMeshProUGUI m_joinHeaderLabel;

    [Header("Create Header")]
    [SerializeField]
    private GameObject m_createHeader;
    [SerializeField]
    private TextMeshProUGUI m_createHeaderLabel;
    [SerializeField, Tooltip("[ONLY WHEN CREATING A ROOM] Value selector to select the number of private slots of the room.")]
    private ValueSelector m_selector;

    [Header("Create specific gameobjects")]
    [SerializeField, Tooltip("Enable when in create game, disable when in join game")]
    private GameObject[] m_createPlusSprites;

    /// <summary>
    /// Set by each submit handler before any room request, and read when ROOM_JOINED arrives.
    /// </summary>
    private E_GameModeType m_chosenGameMode = E_GameModeType.SINGLE;

    /// <summary>
    /// Static, so MenuHDMultiplayerMain can set it before this menu's Enter reads it. Exit and the
    /// select and submit handlers also read it.
    /// </summary>
    public static bool Creating { get; set; }
    private bool m_isLocalSwitchNetwork;

    private Relay m_closePopupRelay = new Relay();
    /// <summary>
    /// Scratch list that JoinOrCreateRoom fills and then clears.
    /// </summary>
    private List<GkNetMgr.Room> m_availableRooms = new List<GkNetMgr.Room>();

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        // Builds the selector values "0" up to MaxPlayers - 1. For example, 8 players gives "0" to
        // "7".
        int maxPlayers = GkNetMgr.Instance.MaxPlayers;
        List<string> privacySlotsValues = new List<string>(maxPlayers);
        for (int i = 0; i < maxPlayers; i++)
        {
            privacySlotsValues.Add(i.ToString());
        }
        m_selector.Init(PlayerId, privacySlotsValues);

        m_isLocalSwitchNetwork = GkNetMgr.Instance.Network == GkNetMgr.NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS;
        EnterJoinOrCreate();

        m_buttonTexts[BUTTON.SINGLE_RACE].text = Localization.instance.Get("MENU_SINGLE_RACE");
        m_buttonTexts[BUTTON.GRAND_PRIX].text = Localization.instance.Get("MENU_CHAMPIONSHIP");

        // Listeners are added on every Enter and removed in Exit. Without the removal, each
        // re-entry would add another copy and handlers would run several times.
        m_buttons[BUTTON.SINGLE_RACE].SelectAction.AddListener(OnSelectSingleRace);
        m_buttons[BUTTON.GRAND_PRIX].SelectAction.AddListener(OnSelectGrandPrix);

        m_buttons[BUTTON.SINGLE_RACE].onClick.AddListener(OnSubmitSingleRace);
        m_buttons[BUTTON.GRAND_PRIX].onClick.AddListener(OnSubmitGrandPrix);

        // Index 0 is SINGLE_RACE.
        SelectButtonOnEnter(m_buttons[0], useLastSelection);
    }

    public override void Exit()
    {
        base.Exit();

        m_buttons[BUTTON.SINGLE_RACE].SelectAction.RemoveListener(OnSelectSingleRace);
        m_buttons[BUTTON.GRAND_PRIX].SelectAction.RemoveListener(OnSelectGrandPrix);

        m_buttons[BUTTON.SINGLE_RACE].onClick.RemoveListener(OnSubmitSingleRace);
        m_buttons[BUTTON.GRAND_PRIX].onClick.RemoveListener(OnSubmitGrandPrix);

        // Mirrors EnterJoinOrCreate, which calls m_selector.Enter only when creating on a
        // non-local network.
        if (Creating && !m_isLocalSwitchNetwork)
        {
            m_selector.Exit();
        }
    }

    public override void OnCancelAction()
    {
        AskPreviousMenu(this);
    }

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_LOST:
                m_closePopupRelay.Dispatch();
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"),
                    PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                MenuManager.OrderPreviousMenu(PAGE.GAMETYPE_MENU);
                break;

            case GkNetMgr.Event.ROOM_JOINED:
                // Closes the loading popup that CreateRoom or JoinOrCreateRoom opened.
                m_closePopupRelay.Dispatch();

                // Set Game Mode
                Singleton<GameConfigurator>.Instance.GameModeType = m_chosenGameMode;

                AskNextMenu(PAGE.TRACKSELECTION_MENU, this);
                break;

            // Both failures close the loading popup and show an error, and the menu stays open so
            // another attempt can be made.
            case GkNetMgr.Event.ROOM_CREATION_FAILED:
                m_closePopupRelay.Dispatch();
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_INIT_SERVER"),
                    PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                break;

            case GkNetMgr.Event.ROOM_ENTRY_FAILED:
                m_closePopupRelay.Dispatch();
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_SERVER_CONNECTION_ERROR"),
                    PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                break;
        }
    }

    #region Setters

    private void EnterJoinOrCreate()
    {
        if (m_isLocalSwitchNetwork)
        {
            // Local wireless always uses the join header, with its text switched between create
            // and join. The create header with the private-slot selector is not shown there.
            m_joinHeader.SetActive(true);
            m_createHeader.SetActive(false);
            m_joinHeaderLabel.text = (Creating) ? Localization.instance.Get("MULTIPLAYER_CREATE_TITLE") : Localization.instance.Get("MULTIPLAYER_JOIN_TITLE");
        }
        else
        {
            if (Creating)
            {
                m_selector.Enter();
            }
            m_joinHeader.SetActive(!Creating);
            m_joinHeaderLabel.text = Localization.instance.Get("MULTIPLAYER_JOIN_TITLE");

            m_createHeader.SetActive(Creating);
            m_createHeaderLabel.text = Localization.instance.Get("MULTIPLAYER_NB_PRIVATE_SLOTS");
        }

        // The plus sprites are shown only when creating.
        for (int i = 0; i < m_createPlusSprites.Length; i++)
        {
            m_createPlusSprites[i].SetActive(Creating);
        }
    }

    private void OnSelectSingleRace()
    {
        if (Creating)
        {
            // Local wireless uses its own info text for creating.
            string key = m_isLocalSwitchNetwork ? "CREATE_SINGLE_RACE_LOCAL_INFO" : "CREATE_SINGLE_RACE_INFO";
            m_infoBox.SetText(Localization.instance.Get(key));
        }
        else
        {
            m_infoBox.SetText(Localization.instance.Get("JOIN_SINGLE_RACE_INFO"));
        }
    }

    private void OnSelectGrandPrix()
    {
        if (Creating)
        {
            string key = m_isLocalSwitchNetwork ? "CREATE_GRAND_PRIX_LOCAL_INFO" : "CREATE_GRAND_PRIX_INFO";
            m_infoBox.SetText(Localization.instance.Get(key));
        }
        else
        {
            m_infoBox.SetText(Localization.instance.Get("JOIN_GRAND_PRIX_INFO"));
        }
    }

    private void OnSubmitSingleRace()
    {
        // The mode is set before the room request, so the room filter and the ROOM_JOINED handler
        // both use it.
        m_chosenGameMode = E_GameModeType.SINGLE;

        if (Creating)
        {
            CreateRoom();
        }
        else
        {
            JoinOrCreateRoom();
        }
    }

    private void OnSubmitGrandPrix()
    {
        m_chosenGameMode = E_GameModeType.CHAMPIONSHIP;

        if (Creating)
        {
            CreateRoom();
        }
        else
        {
            JoinOrCreateRoom();
        }
    }

    private void CreateRoom()
    {
        // Opens a loading popup that is closed through the relay on join or failure.
        PopupManager.OpenPopup(Localization.instance.Get("NETWORK_WAITING_SERVER"),
                    PopupHD.POPUP_TYPE.LOADING, PopupHD.POPUP_PRIORITY.NETWORK, m_closePopupRelay);

        // Passes the selector's current value along with the mode.
        GkNetMgr.Instance.CreateRoom(m_chosenGameMode, m_selector.Value);
    }

    private void JoinOrCreateRoom()
    {
        PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_CONNECTION_PROGRESS"),
                    PopupHD.POPUP_TYPE.LOADING, PopupHD.POPUP_PRIORITY.NETWORK, m_closePopupRelay);

        // Uses the room list GkNetMgr already holds. No refresh is requested here.
        List<GkNetMgr.Room> rooms = GkNetMgr.Instance.RoomsList;

        int availablePlayer = 0;
        for (int i = 0; i < rooms.Count; i++)
        {
            // Candidates are rooms that pass IsJoinable(false) and match the chosen mode.
            // availablePlayer totals their players.
            if (rooms[i].IsJoinable(false) && m_chosenGameMode == rooms[i].GameModeType)
            {
                m_availableRooms.Add(rooms[i]);
                availablePlayer += rooms[i].NbPlayers;
            }
        }

        // When the candidates hold no players, the join popup is closed and CreateRoom opens its
        // own popup.
        if (availablePlayer == 0)
        {
            m_closePopupRelay.Dispatch();
            CreateRoom();
            return;
        }

        // Weighted pick: an index from RandomManager has each candidate's NbPlayers subtracted in
        // turn, and the room where it drops below zero is joined. Example: rooms with 2 and 3
        // players and index 3 give 3 - 2 = 1, then 1 - 3 = -2, so the second room is joined.
        int index = Singleton<RandomManager>.Instance.Next(availablePlayer - 1);
        for (int roomIndex = 0; roomIndex < m_availableRooms.Count; roomIndex++)
        {
            index -= m_availableRooms[roomIndex].NbPlayers;

            if (index < 0)
            {
                GkNetMgr.Instance.JoinRoom(m_availableRooms[roomIndex]);
                break;
            }
        }
        // Emptied so the next call starts with no candidates.
        m_availableRooms.Clear();
    }

    #endregion

    /// <summary>
    /// Holds one button per BUTTON value, indexed by the enum.
    /// </summary>
    [System.Serializable]
    private class ButtonArray : EnumArray<BUTTON, BetterButton>
    {
    }

    [System.Serializable]
    private class ButtonTextArray : EnumArray<BUTTON, TextMeshProUGUI>
    {
    }

}
