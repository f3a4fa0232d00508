/*
 * Drives the game-type menu, where four buttons pick solo, split-screen, online or local wireless
 * play. Each button writes the local player count and the network flag into the game configurator,
 * then either asks for the next page or starts a connection. Init wires the click and select
 * handlers and fills the parallel region lists. Enter resets button visibility, localizes the
 * labels and preselects the best region. Both connect paths open a loading popup bound to the
 * shared relay, and OnNetworkEvent dispatches that relay to close the popup before advancing or
 * reporting failure.
 */
using UnityEngine;
using Rewired;
using Galnovo;
using TMPro;
using System;
using System.Collections.Generic;

public class MenuHDGameType : AbstractMenuHD
{
    #region serialized

    [SerializeField]
    private ButtonsArray m_buttons;

    [SerializeField]
    private ButtonTextsArray m_buttonsLabels;

    [SerializeField]
    private TextMeshProUGUI m_textTitle;

    [SerializeField]
    private TextMeshProUGUI m_textInfos;

    [Header("Create Header")]
    [SerializeField]
    private TextMeshProUGUI m_selectorLabel;

    [SerializeField]
    private ValueSelector m_multiplayerRegionSelector;

    #endregion

    #region private

    /// <summary>
    /// One relay instance is shared by both connect paths: it is handed to the loading popup and
    /// dispatched on every connection outcome, which is how the popup gets closed.
    /// </summary>
    private Galnovo.Relays.Relay m_closeConnectionPopupRelay = new Galnovo.Relays.Relay(1);

    /// <summary>
    /// Parallel to m_selectorRegionID: the selector shows these texts, and its Value indexes both
    /// lists.
    /// </summary>
    private List<string> m_selectorRegionTexts = new List<string>(3);
    /// <summary>
    /// Order eu, us, asia must stay aligned with the indices 0, 1 and 2 that Enter assigns from the
    /// best region.
    /// </summary>
    private List<string> m_selectorRegionID = new List<string>(3);
    /// <summary>
    /// Recomputed on each Enter. OnSubmitMultiplayer compares the selector against it to decide
    /// whether to warn.
    /// </summary>
    private int m_currentBestRegionIndex;

    [Serializable]
    private class ButtonsArray : EnumArray<BUTTON, BetterButton> { }

    [Serializable]
    private class ButtonTextsArray : EnumArray<BUTTON, TextMeshProUGUI> { }

    /// <summary>
    /// The values are used as indices into m_buttons and m_buttonsLabels, so their order must match
    /// the serialized arrays.
    /// </summary>
    private enum BUTTON
    {
        SOLO = 0,
        SPLITSCREEN,
        MULTIPLAYER,
        LOCALMULTIPLAYER
    }

    #endregion


    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        m_buttons[(int)BUTTON.SOLO].onClick.AddListener(OnSubmitSolo);
        m_buttons[(int)BUTTON.SPLITSCREEN].onClick.AddListener(OnSubmitSplitScreen);
        m_buttons[(int)BUTTON.MULTIPLAYER].onClick.AddListener(OnSubmitMultiplayer);
        m_buttons[(int)BUTTON.LOCALMULTIPLAYER].onClick.AddListener(OnSubmitLocalMultiplayer);

        m_buttons[(int)BUTTON.SOLO].SelectAction.AddListener(OnSelectSolo);
        m_buttons[(int)BUTTON.SPLITSCREEN].SelectAction.AddListener(OnSelectSplitScreen);
        m_buttons[(int)BUTTON.MULTIPLAYER].SelectAction.AddListener(OnSelectMultiplayer);
        m_buttons[(int)BUTTON.LOCALMULTIPLAYER].SelectAction.AddListener(OnSelectLocalMultiplayer);

        // Enter later activates this button on every entry, whatever this preference holds.
        m_buttons[(int)BUTTON.MULTIPLAYER].gameObject.SetActive(GamePreferences.Multiplayer.Value);

        // Each button's navigation is computed from the whole raw array and its own index.
        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].navigation = GetSelectableNavigation(m_buttons.RawArray, i);
        }

        m_selectorRegionID.Add("eu");
        m_selectorRegionID.Add("us");
        m_selectorRegionID.Add("asia");

        m_selectorRegionTexts.Add("Europe");
        m_selectorRegionTexts.Add("America");
        m_selectorRegionTexts.Add("Asia");
        // The selector receives only the display texts. Its integer Value is mapped back to a
        // region code through m_selectorRegionID.
        m_multiplayerRegionSelector.Init(PlayerId, m_selectorRegionTexts);
    }

    public override void Enter(bool useLastSelection)
    {
        // On every entry the local wireless button is hidden and the online button is shown,
        // before the base entry logic runs.
        m_buttons[(int)BUTTON.LOCALMULTIPLAYER].gameObject.SetActive(false);
        m_buttons[(int)BUTTON.MULTIPLAYER].gameObject.SetActive(true);
        base.Enter(useLastSelection);

        // ControllerManager may be absent, so the flag is set only when an instance exists.
        if (ControllerManager.Instance != null)
        {
            ControllerManager.Instance.EnableSingleModeForSwitchApplet = true;
        }

        SetLocalizationTexts();

        SelectButtonOnEnter(m_buttons[(int)BUTTON.SOLO], useLastSelection);
        // Any best region other than "us" or "asia", including "eu" or an empty value, falls back
        // to index 0. For example, if the best region is "asia", the selector starts at index 2,
        // which is Asia.
        m_currentBestRegionIndex = 0;
        if (Singleton<EntryPoint>.Instance.BestRegionPhoton == "us")
        {
            m_currentBestRegionIndex = 1;
        }
        else if (Singleton<EntryPoint>.Instance.BestRegionPhoton == "asia")
        {
            m_currentBestRegionIndex = 2;
        }
        m_multiplayerRegionSelector.Value = m_currentBestRegionIndex;
    }

    public override void Exit()
    {
        base.Exit();
        // The selector is exited as well, because it may have been entered while the online button
        // was selected.
        m_multiplayerRegionSelector.Exit();
    }

    /// <summary>
    /// Only moves focus back to the online button.
    /// </summary>
    public void CancelInvitation()
    {
        m_buttons[(int)BUTTON.MULTIPLAYER].Select();
    }

    public override void OnCancelAction()
    {
        AskPreviousMenu(this);
    }

    #region network

    /// <summary>
    /// Every outcome first dispatches the relay so the loading popup closes. Only success moves on
    /// to MULTIPLAYER_MAIN. A plain failure opens an error popup, while the already-shown variant
    /// adds nothing.
    /// </summary>
    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_SUCCEEDED:
                {
                    m_closeConnectionPopupRelay.Dispatch();
                    AskNextMenu(PAGE.MULTIPLAYER_MAIN, this);
                    break;
                }
            case GkNetMgr.Event.CONNECTION_FAILED_ERROR_ALREADY_SHOWN:
                {
                    m_closeConnectionPopupRelay.Dispatch();
                    break;
                }
            case GkNetMgr.Event.CONNECTION_FAILED:
                {
                    m_closeConnectionPopupRelay.Dispatch();
                    PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"), PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
                    break;
                }
        }
    }
    #endregion

    #region button events

    /// <summary>
    /// Solo means one local player and no network, followed by the game mode page.
    /// </summary>
    private void OnSubmitSolo()
    {
        Singleton<GameConfigurator>.Instance.NbLocalPlayers = 1;
        Singleton<GameConfigurator>.Instance.IsNetworkGame = false;
        AskNextMenu(PAGE.GAMEMODE_MENU, this);
    }

    private void OnSubmitSplitScreen()
    {
        Singleton<GameConfigurator>.Instance.NbLocalPlayers = 2;
        Singleton<GameConfigurator>.Instance.IsNetworkGame = false;

        // Remove player 1 absolute control. Ac it's only local.
        ReInput.players.GetPlayer(0).controllers.excludeFromControllerAutoAssignment = true;
        // The last active controller is read before ClearAllControllers would drop it, then
        // re-added without removing it from other players, so player 0 keeps only that device.
        Controller last = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
        ReInput.players.GetPlayer(0).controllers.ClearAllControllers();
        ReInput.players.GetPlayer(0).controllers.AddController(last, false);

        // Go to character selection
        AskNextMenu(PAGE.PLAYER_NUMBER_SELECTION_MENU, this);
    }

    private void OnSubmitMultiplayer()
    {
        // Submit does nothing unless the network is fully disconnected, so repeated presses during
        // an attempt cannot start a second Connect.
        if (!GkNetMgr.Instance.IsDisconnected)
        {
            return;
        }

        // The configurator is updated before the optional warning popup, so it is already set
        // whichever path leads to the connection.
        Singleton<GameConfigurator>.Instance.NbLocalPlayers = 1;
        Singleton<GameConfigurator>.Instance.IsNetworkGame = true;

        // the user doesn't use the suggested server. Let's him if it is ok or proposed the best server if he want.
        if (m_multiplayerRegionSelector.Value != m_currentBestRegionIndex)
        {
            // OnPopupRegionClosed is passed as the close callback. It ignores its argument, so the
            // connection with the chosen region starts however the popup is closed.
            PopupManager.OpenPopup(Localization.instance.Get("POPUP_WARNING_NOT_SELECTING_BEST_REGION"), PopupHD.POPUP_TYPE.INFORMATION,
                PopupHD.POPUP_PRIORITY.NORMAL, null, OnPopupRegionClosed);
            return;
        }

        // on valid, let's join the region choosen
        OnPopupRegionClosed(PopupHD.CLOSE_REASON.VALIDATE);
    }

    /// <summary>
    /// Opens the loading popup, then sets ForcedRegion from the selector before Connect runs. For
    /// example, a selector Value of 1 forces "us".
    /// </summary>
    private void OnPopupRegionClosed(PopupHD.CLOSE_REASON closeReason)
    {
        Galnovo.Relays.Relay closeRelay = m_closeConnectionPopupRelay;
        PopupManager.OpenPopup(Localization.instance.Get("POPUP_CONNECTING"), PopupHD.POPUP_TYPE.LOADING,
            PopupHD.POPUP_PRIORITY.NETWORK, closeRelay);

        PhotonPun2NetworkMgr.ForcedRegion = m_selectorRegionID[m_multiplayerRegionSelector.Value];
        GkNetMgr.Instance.Connect(GkNetMgr.NetworkType.PHOTON_CLOUD, false);
    }

    /// <summary>
    /// This path mirrors the online one but uses the local wireless network type, with no region
    /// choice and no warning popup.
    /// </summary>
    private void OnSubmitLocalMultiplayer()
    {
        if (!GkNetMgr.Instance.IsDisconnected)
        {
            return;
        }

        Singleton<GameConfigurator>.Instance.NbLocalPlayers = 1;
        Singleton<GameConfigurator>.Instance.IsNetworkGame = true;

        Galnovo.Relays.Relay closeRelay = m_closeConnectionPopupRelay;
        PopupManager.OpenPopup(Localization.instance.Get("POPUP_CONNECTING"), PopupHD.POPUP_TYPE.LOADING,
            PopupHD.POPUP_PRIORITY.NETWORK, closeRelay);

        GkNetMgr.Instance.Connect(GkNetMgr.NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS, false);
    }

    #endregion

    #region select button events

    /// <summary>
    /// Of the four select handlers, only the online one shows and enters the region selector. The
    /// others hide its parent object and exit it.
    /// </summary>
    private void OnSelectSolo()
    {
        m_textInfos.text = Localization.instance.Get("MENU_GAMETYPE_SOLO_INFO");
        m_multiplayerRegionSelector.transform.parent.gameObject.SetActive(false);
        m_multiplayerRegionSelector.Exit();
    }

    private void OnSelectSplitScreen()
    {
        m_textInfos.text = Localization.instance.Get("MENU_GAMETYPE_SPLITSCREEN_INFO");
        m_multiplayerRegionSelector.transform.parent.gameObject.SetActive(false);
        m_multiplayerRegionSelector.Exit();
    }

    private void OnSelectMultiplayer()
    {
        m_textInfos.text = Localization.instance.Get("MENU_GAMETYPE_ONLINE_INFO");
        m_multiplayerRegionSelector.transform.parent.gameObject.SetActive(true);
        m_multiplayerRegionSelector.Enter();
    }

    private void OnSelectLocalMultiplayer()
    {
        m_textInfos.text = Localization.instance.Get("MENU_GAMETYPE_LOCAL_MUTLIPLAYER_INFO");
        m_multiplayerRegionSelector.transform.parent.gameObject.SetActive(false);
        m_multiplayerRegionSelector.Exit();
    }
    #endregion

    #region private

    /// <summary>
    /// If Localization is missing, the method returns early and leaves every label untouched. The
    /// label indices follow the BUTTON order.
    /// </summary>
    private void SetLocalizationTexts()
    {
        Localization loc = Localization.instance;
        if (loc == null)
        {
            return;
        }

        m_buttonsLabels[(int)BUTTON.SOLO].text = loc.Get("MENU_GAMETYPE_SOLO");
        m_buttonsLabels[(int)BUTTON.SPLITSCREEN].text = loc.Get("MENU_GAMETYPE_SPLITSCREEN");
        m_buttonsLabels[(int)BUTTON.MULTIPLAYER].text = loc.Get("MENU_GAMETYPE_ONLINE");
        m_buttonsLabels[(int)BUTTON.LOCALMULTIPLAYER].text = loc.Get("MENU_GAMETYPE_LOCAL_MUTLIPLAYER");

        m_selectorLabel.text = loc.Get("MENU_GAMETYPE_REGION_SELECTION");
        m_textTitle.text = loc.Get("MENU_GAMETYPE_TITLE");
    }

    #endregion
}
