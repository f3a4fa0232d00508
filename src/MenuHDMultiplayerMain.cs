/*
 * Multiplayer entry menu offering join game, join friend and create game. Button listeners and
 * navigation are wired once in Init. Enter sets the texts and the title for the current network
 * and hides join friend on local wireless. Submitting either opens the game list or sets
 * MenuHDMultiplayerGameMode.Creating before opening the game mode menu. Cancelling disconnects
 * before going back.
 */
using Galnovo;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class MenuHDMultiplayerMain : AbstractMenuHD
{
    private enum BUTTON { JOIN_GAME, JOIN_FRIEND, CREATE_GAME }

    [SerializeField]
    private CommonMenuHeaderInfos m_header;
    [SerializeField]
    private TextMeshProUGUI m_titleLabel;

    [SerializeField]
    private ButtonsArray m_buttons;
    [SerializeField]
    private ButtonTextsArray m_buttonTexts;

    [SerializeField]
    private InfoBox m_infoBox;

    private bool m_isLocalSwitchNetwork;

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        // Wired in Init rather than Enter, so each listener is added once for the menu's lifetime.
        m_buttons[BUTTON.JOIN_GAME].SelectAction.AddListener(OnSelectJoinGame);
        m_buttons[BUTTON.JOIN_FRIEND].SelectAction.AddListener(OnSelectJoinFriend);
        m_buttons[BUTTON.CREATE_GAME].SelectAction.AddListener(OnSelectCreateGame);

        m_buttons[BUTTON.JOIN_GAME].onClick.AddListener(OnSubmitJoinGame);
        m_buttons[BUTTON.JOIN_FRIEND].onClick.AddListener(OnSubmitJoinFriend);
        m_buttons[BUTTON.CREATE_GAME].onClick.AddListener(OnSubmitCreateGame);

        for (int i = 0; i < m_buttons.Length; i++)
        {
            // Each button's navigation is built by GetSelectableNavigation from the raw array and
            // its position in it.
            m_buttons[i].navigation = GetSelectableNavigation(m_buttons.RawArray, i);
        }
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        m_isLocalSwitchNetwork = GkNetMgr.Instance.Network == GkNetMgr.NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS;
        m_header.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GAMETYPE);

        var localization = Localization.instance;
        m_buttonTexts[BUTTON.JOIN_GAME].text = localization.Get("MENU_REJOINDRE_PARTIE");
        m_buttonTexts[BUTTON.JOIN_FRIEND].text = localization.Get("MENU_MULTIPLAYER_JOIN_FRIEND");
        m_buttonTexts[BUTTON.CREATE_GAME].text = localization.Get("MENU_MULTIPLAYER_CREATE");
        m_titleLabel.text = (m_isLocalSwitchNetwork) ? localization.Get("MENU_GAMETYPE_LOCAL_MUTLIPLAYER") : localization.Get("MENU_GAMETYPE_ONLINE");

        // Join friend is offered only on non-local networks.
        m_buttons[BUTTON.JOIN_FRIEND].gameObject.SetActive(!m_isLocalSwitchNetwork);

        // Index 0 is JOIN_GAME.
        SelectButtonOnEnter(m_buttons[0], useLastSelection);
    }

    public override void OnCancelAction()
    {
        // Leaving this menu ends the network session before returning to the previous menu.
        GkNetMgr.Instance.Disconnect();
        AskPreviousMenu(this);
    }

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_FAILED:
                // Shows the room page, reports the failure, and sends the menus back to the game
                // type menu.
                MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, true);
                PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"),
                        PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                MenuManager.OrderPreviousMenu(PAGE.GAMETYPE_MENU);
                break;
        }
    }

    #region Setters

    private void OnSelectJoinGame()
    {
        string key = m_isLocalSwitchNetwork ? "JOIN_GAME_LOCAL_INFO" : "JOIN_GAME_INFO";
        m_infoBox.SetText(Localization.instance.Get(key));
    }

    private void OnSelectJoinFriend()
    {
        m_infoBox.SetText(Localization.instance.Get("JOIN_FRIEND_INFO"));
    }

    private void OnSelectCreateGame()
    {
        m_infoBox.SetText(Localization.instance.Get("CREATE_GAME_INFO"));
    }

    private void OnSubmitJoinGame()
    {
        // On local wireless, joining opens the room list. Online, it opens the game mode menu in
        // join mode, which picks a room at random.
        if (m_isLocalSwitchNetwork)
        {
            AskNextMenu(PAGE.MULTIPLAYER_GAMELIST, this);
        }
        else
        {
            MenuHDMultiplayerGameMode.Creating = false;
            AskNextMenu(PAGE.MULTIPLAYER_GAMEMODE, this);
        }
    }

    private void OnSubmitJoinFriend()
    {
        // On non-local networks the game list shows friends' rooms.
        AskNextMenu(PAGE.MULTIPLAYER_GAMELIST, this);
    }

    private void OnSubmitCreateGame()
    {
        // Must be set before AskNextMenu, because the game mode menu reads it in Enter.
        MenuHDMultiplayerGameMode.Creating = true;
        AskNextMenu(PAGE.MULTIPLAYER_GAMEMODE, this);
    }

    #endregion

    [System.Serializable]
    private class ButtonsArray : EnumArray<BUTTON, BetterButton>
    {
    }

    [System.Serializable]
    private class ButtonTextsArray : EnumArray<BUTTON, TMPro.TextMeshProUGUI>
    {
    }
}
