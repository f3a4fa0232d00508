/*
 * Runs a per-player kart selection page, where the navigation picks a character, kart, hat and
 * customization. Each change is forwarded to the container, the info panel and the unlock panel.
 * When connected, Enter also shows the multiplayer room, listens for synchronization ends and
 * starts the timer, and Exit undoes all of this after writing the selection into the player
 * config. Submitting either starts a local race or, online, enters the READY_TO_GO
 * synchronization; once it ends with more than one player, the master client launches the race.
 * The static Garage flag hides the ready button and turns submit into a no-op.
 */
using Galnovo;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuHDKartSelection : AbstractMenuHD
{
    #region structures / enums / classes

    public enum KARTSELECT_TYPE : int
    {
        CHARACTER,
        KART,
        HAT,
        CUSTOM,
    }

    /// <summary>
    /// Holds one selected value for each KARTSELECT_TYPE.
    /// </summary>
    public struct KartSelectionCarac
    {
        public CharacterCarac character;
        public KartCarac kart;
        public BonusCustom hat;
        public KartCustom custom;
    }

    #endregion

    #region serialized

    [Header("Kart selection navigation")]
    [Tooltip("Top part of the kart selection menu")]
    [SerializeField]
    protected KartSelectionNavigation m_navigation;

    [Header("Kart selection infos")]
    [Tooltip("Bottom part of the kart selection menu")]
    [SerializeField]
    protected KartSelectionInfos m_infos;

    [Header("Garage Unlock infos")]
    [Tooltip("Right part, only for garage with info to unlock current item")]
    [SerializeField]
    protected KartSelectionUnlockInfos m_unlockInfos;

    [Header("Network")]

    [SerializeField]
    private TimerDisplay m_networkTimerDisplay;

    [Header("Other")]

    [SerializeField]
    protected InfoBox m_infoBox;

    [SerializeField]
    protected Image m_readyImage;

    [SerializeField]
    protected TextMeshProUGUI m_readyLabel;

    [SerializeField]
    protected CommonMenuHeaderInfos m_header;

    [SerializeField]
    protected InputBarButton m_readyButton;

    [SerializeField]
    protected InputBarButton m_showGamerCardButton;

    [SerializeField]
    protected InputBarButton m_showPlayerInvitButton;

    [SerializeField]
    protected GameObject m_backButton;

    #endregion

    #region private

    /// <summary>
    /// Changed only through SetReadyState, which also locks this player's move input.
    /// </summary>
    protected bool m_ready;
    /// <summary>
    /// Gates PressStartRaceButton. It is false online while this player waits for others at
    /// READY_TO_GO.
    /// </summary>
    protected bool m_canPressStartRaceButton = true;

    #endregion

    #region properties

    /// <summary>
    /// Static, so it is shared by every player's page. Exit resets it to false, so it must be set
    /// again before each Enter that needs garage mode.
    /// </summary>
    public static bool Garage { set; get; }

    /// <summary>
    /// Must be assigned before any selection change, because OnChangeSelectedItem calls it without
    /// a null check.
    /// </summary>
    public KartSelectionMenuHDContainer Container { set; get; }

    public bool Ready { get { return m_ready; } }

    #endregion

    #region lifecycle

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        m_navigation.PlayerId = playerId;
        m_navigation.InitButtons();
        // The navigation builds its links through this class's GetSelectableNavigation, passed in
        // as a delegate.
        m_navigation.InitNavigation(new KartSelectionNavigation.GetNavigation(GetSelectableNavigation));

        // Only player 0's page shows a back button.
        m_backButton.SetActive(playerId == 0);
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        m_readyButton.transform.parent.gameObject.SetActive(!Garage);
        m_readyLabel.text = Localization.instance.Get("MENU_SHOP_READY");
        m_showPlayerInvitButton.gameObject.SetActive(false);
        m_showGamerCardButton.gameObject.SetActive(false);
        m_infoBox.Reset();

        // The header is optional, hence the null-conditional call.
        m_header?.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);

        // Paired with the unsubscription in Exit. Entering twice without an Exit would register
        // the handler twice.
        m_navigation.ChangeSelectedItem += OnChangeSelectedItem;

        m_navigation.Enter();
        m_infos.Enter();
        m_unlockInfos.Enter();
        SetStartRaceButtonActive(true);

        //disable timer in off-line mode
        m_networkTimerDisplay.StopNetworkDisplay();
        // The timer started here is restarted only when connected, so offline it stays stopped.
        EnterNetwork();
    }

    public override void Exit()
    {
        base.Exit();
        // Leaving the page always saves the current selection into the player config.
        UpdatePlayerConfig();
        // Passing false undoes the registration made with true in EnterNetwork.
        GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnEndSynchronization, false);

        m_networkTimerDisplay.StopNetworkDisplay();
        m_infos.Exit();
        m_unlockInfos.Exit();
        m_navigation.Exit();

        m_navigation.ChangeSelectedItem -= OnChangeSelectedItem;

        // Clearing the ready state also unlocks this player's move input.
        SetReadyState(false);
        Garage = false;
        MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, false);
    }

    #endregion

    #region button events

    public override void OnCancelAction()
    {
        // Online, a cancel saves the selection before leaving; Exit saves it again in every case.
        if (GkNetMgr.Instance.IsConnected)
        {
            UpdatePlayerConfig();
        }

        AskPreviousMenu(this);
    }

    /// <summary>
    /// In garage mode submit does nothing. Offline and not ready, it goes through
    /// PressStartRaceButton. Offline and already ready, it starts the race directly, skipping the
    /// achievement check. Online, it always goes through PressStartRaceButton.
    /// </summary>
    public override void OnSubmitAction()
    {
        if (!Garage)
        {
            if (GkNetMgr.Instance.IsDisconnected)
            {
                if (!Ready)
                {
                    // local mode
                    PressStartRaceButton();
                }
                else
                {
                    AskStartRace();
                }
            }
            else
            {
                // multiplayer mode
                PressStartRaceButton();
            }
        }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Swaps the input bar text key, showing cancel while ready and validate otherwise, and locks
    /// movement while ready.
    /// </summary>
    public void SetReadyState(bool value)
    {
        m_ready = value;
        string informationButton = m_ready ? "MENU_INPUTBAR_CANCEL" : "MENU_INPUTBAR_VALIDATE";
        m_readyButton.ChangeText(informationButton);
        GkEventSystem.Current.LockMoveInput(PlayerId, m_ready);
        m_readyImage.gameObject.SetActive(m_ready);
    }

    public void DontShowReadyImage()
    {
        m_readyImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// The config is updated first so both branches use the current selection. Online, the race
    /// then starts from OnEndSynchronization or MUST_GO_TO_RACE, not from here.
    /// </summary>
    public void PressStartRaceButton()
    {
        if (!m_canPressStartRaceButton)
        {
            return;
        }

        UpdatePlayerConfig();

        if (GkNetMgr.Instance.IsConnected)
        {
            SetStartRaceButtonActive(false);
            m_infoBox.SetText(Localization.instance.Get("NETWORK_WAITING_CLIENTS"));
            GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.READY_TO_GO);
        }
        else
        {
            CheckForAchievements();
            AskStartRace();
        }
    }
    #endregion

    #region protected
    /// <summary>
    /// The container receives PlayerId, so it can tell which player's page changed.
    /// </summary>
    protected void OnChangeSelectedItem(KartSelectionItem item, KartSelectionCarac caracs)
    {
        Container.OnChangeSelectedItem(PlayerId, caracs);
        m_infos.UpdateInfos(item, caracs);
        m_unlockInfos.OnChangeSelectedItem(item);
    }

    protected void SetStartRaceButtonActive(bool value)
    {
        m_canPressStartRaceButton = value;
        if (value)
        {
            m_readyButton.ShowNormal();
        }
        else
        {
            m_readyButton.ShowDisabled();
        }
    }

    /// <summary>
    /// Nothing happens offline. Connected, this sets up the room page, the synchronization
    /// listener, the timer and the start button state.
    /// </summary>
    protected void EnterNetwork()
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, true);
            GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnEndSynchronization, true);
            m_networkTimerDisplay.StartNetworkDisplay();
            UpdateStartRaceButtonForNetwork();
        }
    }

    protected void AskStartRace()
    {
        AskNextMenu(PAGE.NONE, this);
    }

    /// <summary>
    /// Character and kart are stored as the Owner of the selected carac, while the hat and
    /// customization are stored as the objects themselves. The save file is updated, by name, only
    /// when there is a single local player.
    /// </summary>
    protected void UpdatePlayerConfig()
    {
        PlayerConfig playerConfig = Singleton<GameConfigurator>.Instance.GetPlayerConfig(PlayerId);

        playerConfig.Character = m_navigation.GetSelectedCarac<CharacterCarac>(KARTSELECT_TYPE.CHARACTER).Owner;
        playerConfig.Kart = m_navigation.GetSelectedCarac<KartCarac>(KARTSELECT_TYPE.KART).Owner;
        playerConfig.m_oHat = m_navigation.GetSelectedCarac<BonusCustom>(KARTSELECT_TYPE.HAT);
        playerConfig.m_oKartCustom = m_navigation.GetSelectedCarac<KartCustom>(KARTSELECT_TYPE.CUSTOM);

        if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
        {
            Singleton<GameSaveManager>.Instance.SetPlayerConfig(playerConfig.Character, playerConfig.Kart, playerConfig.m_oKartCustom.name,
                                                                playerConfig.m_oHat.name, true);
        }
    }

    /// <summary>
    /// Character and kart come from the navigation, but the hat and customization are read from the
    /// player config, so UpdatePlayerConfig must run first, as PressStartRaceButton does. A save
    /// happens only when the ACHIEVEMENT04 unlock check returns true.
    /// </summary>
    protected void CheckForAchievements()
    {
        PlayerConfig playerConfig = Singleton<GameConfigurator>.Instance.GetPlayerConfig(PlayerId);
        bool isPerfectCombination = GkUtils.IsPerfectCombination(
            m_navigation.GetSelectedCarac<CharacterCarac>(KARTSELECT_TYPE.CHARACTER),
            m_navigation.GetSelectedCarac<KartCarac>(KARTSELECT_TYPE.KART),
            playerConfig.m_oHat,
            playerConfig.m_oKartCustom
            );

        if (isPerfectCombination)
        {
            Singleton<GkAchievementChecker>.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT08);
            Singleton<GameSaveManager>.Instance.SetCombinationUsed((int)playerConfig.m_oKartCustom.Owner, true, true);
            if (Singleton<GkAchievementChecker>.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT04))
            {
                Singleton<GameSaveManager>.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Reacts only to READY_TO_GO with more than one player. Every client stops the timer, but only
    /// the master client calls GoToRace.
    /// </summary>
    protected void OnEndSynchronization(GkNetMgr.SynchroPoint point)
    {
        if (point == GkNetMgr.SynchroPoint.READY_TO_GO && GkNetMgr.Instance.Players.Count > 1)
        {
            GkNetMgr.Instance.StopTimer();
            if (GkNetMgr.Instance.IsMasterClient)
            {
                GkNetMgr.Instance.GoToRace();
            }
        }
    }

    /// <summary>
    /// MUST_GO_TO_RACE saves the selection and cancels any pending synchronization before starting
    /// the first race. A change in room membership recomputes whether the start button is usable.
    /// </summary>
    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_LOST:
            case GkNetMgr.Event.CONNECTION_SUCCEEDED:
                GkNetMgr.Instance.HandleDisconnectOrKick(evt, true);
                break;
            case GkNetMgr.Event.MUST_GO_TO_RACE:

                //save kart selection
                UpdatePlayerConfig();
                GkNetMgr.Instance.CancelSynchronization();
                GameManager.StartFirstRace();
                break;
            case GkNetMgr.Event.OTHER_PLAYER_ENTERED_ROOM:
            case GkNetMgr.Event.OTHER_PLAYER_LEFT_ROOM:
                UpdateStartRaceButtonForNetwork();
                break;
        }
    }
    #endregion

    #region private

    /// <summary>
    /// The button is enabled only when the local player has not reached READY_TO_GO and the room
    /// holds more than one player. For example, alone in the room it is disabled; with two players
    /// and the local player not yet ready, it is enabled.
    /// </summary>
    private void UpdateStartRaceButtonForNetwork()
    {
        SetStartRaceButtonActive(GkNetMgr.Instance.Players[GkNetMgr.Instance.LocalPlayerRoomId].SynchroPoint != GkNetMgr.SynchroPoint.READY_TO_GO
                                    && GkNetMgr.Instance.Players.Count > 1);
    }
    #endregion
}
