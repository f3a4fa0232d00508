/*
 * Drives a track-selection menu page that works offline (single race, championship and time trial)
 * and in an online room where players vote for a track. Init caches each button's label and
 * HD_TrackSelection_Item, and the other methods index these lists by button position, with the
 * last slot as the random choice. Enter sets up the page for the connection state and game mode,
 * then registers the button listeners that Exit later removes. Selecting a button updates the
 * caption and, in time trial, a world-record panel backed by a per-board string cache, an
 * in-flight request list and a delayed coroutine. Submitting either casts a network vote or writes
 * the start scene and track index into GameConfigurator, then moves to kart selection. Network
 * events refresh backgrounds and votes, finish a two-signal room leave, and start the race.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using Galnovo.Relays;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class MenuHDTrackSelection : AbstractMenuHD
{
    /// <summary>
    /// Closed subclasses of the generic EnumArray give the serialized fields a concrete type that
    /// can be filled in the inspector.
    /// </summary>
    [Serializable] class ButtonsArray : EnumArray<BUTTON, BetterButton> { }
    [Serializable] class TabsArray : EnumArray<TAB, BetterToggle> { }

    /// <summary>
    /// Order matters: entries 0 to 3 are the track buttons and TRACKRANDOM (4) is last, which is
    /// why several loops stop at Count - 1 to skip the random slot.
    /// </summary>
    enum BUTTON
    {
        TRACKONE,
        TRACKTWO,
        TRACKTHREE,
        TRACKFOUR,
        TRACKRANDOM,
    }

    /// <summary>
    /// RANDOMCUP is the only tab whose visibility is toggled, and ShowChampionShipUi shows it only
    /// in championship mode.
    /// </summary>
    public enum TAB
    {
        LASAGNACUP,
        PIZZACUP,
        BURGERCUP,
        SORBETCUP,
        RANDOMCUP,
    }

    [SerializeField]
    ButtonsArray m_buttons;
    [SerializeField]
    TabsArray m_tabs;
    [SerializeField]
    TextMeshProUGUI m_textCupCircuit;
    [SerializeField]
    GameObject m_championShipUIToShow;
    [SerializeField]
    HD_TrackSelection_Championship m_championshipCup;
    [SerializeField]
    HUDTimeTrialMedalsHD m_timeTrialValues;
    [SerializeField]
    CommonMenuHeaderInfos m_header;
    [SerializeField]
    GameObject m_soloContainer;
    [SerializeField]
    GameObject m_multiContainer;
    [SerializeField]
    TextMeshProUGUI m_multiDescriptionTitle;
    /// <summary>
    /// Countdown shown while the online room is open; it is started in the online branch of Enter
    /// and stopped at the start of Enter and again in Exit.
    /// </summary>
    [SerializeField, Header("Network"),EditorUnit("sec")]
    TimerDisplay m_networkTimerDisplay;
    [SerializeField]
    InputBarButton m_showGamerCardButton;
    [SerializeField]
    InputBarButton m_InvitPlayerButton;
    /// <summary>
    /// Seconds DelayGetWorldRecord waits before querying the leaderboard, so quickly moving across
    /// buttons cancels pending requests instead of sending one per button.
    /// </summary>
    const float DELAY_BEFORE_CALLING_LEADERBOARD = 0.75f;
    /// <summary>
    /// A single WaitForSeconds instance is shared by every DelayGetWorldRecord run to avoid
    /// allocating a new one per request.
    /// </summary>
    static readonly WaitForSeconds WAIT_DELAY_BEFORE_CALLING_LEADERBOARD = new WaitForSeconds(DELAY_BEFORE_CALLING_LEADERBOARD);

    /// <summary>
    /// Index into PlayerGameEntities.ChampionShipDataList last chosen through OnSelectChampionship.
    /// </summary>
    int m_currentChampionshipIndex;
    /// <summary>
    /// Button position currently highlighted, from 0 to 4; the value 4 (TRACKRANDOM) tells
    /// UpdateRacesButtons to skip the time-trial panel.
    /// </summary>
    int m_currentSelectedButton;
    /// <summary>
    /// Parallel to m_buttons: Init appends one item per button, so item i belongs to button i.
    /// </summary>
    List<HD_TrackSelection_Item> m_itemsButtons = new List<HD_TrackSelection_Item>();
    EnumArray<BUTTON, TextMeshProUGUI> m_buttonsLabels = new EnumArray<BUTTON, TextMeshProUGUI>();
    /// <summary>
    /// Number of puzzle pieces checked per track; UpdateRacesButtons builds the keys
    /// "&lt;track&gt;_0" to "&lt;track&gt;_2".
    /// </summary>
    private int m_maxPuzzleNumber = 3;
    /// <summary>
    /// When set, OnSubmitAction in championship mode picks a random championship instead of the
    /// configured one.
    /// </summary>
    bool m_isRandomChampionship;
    bool m_isTimeTrial;
    /// <summary>
    /// Set by OnCancelAction, so CONNECTION_LOST and CONNECTION_SUCCEEDED are treated as part of
    /// leaving instead of as an unexpected disconnect.
    /// </summary>
    bool m_hasAskedToLeaveRoom;
    /// <summary>
    /// False while Enter runs, so UpdateRacesButtons does not refresh the time-trial panel in the
    /// middle of setup; it becomes true once Enter has finished.
    /// </summary>
    bool m_hasFinishedEntering;
	/// <summary>
	/// Passed to the leaving-room popup and dispatched when the leave completes or the connection
	/// is lost during a leave.
	/// </summary>
	Relay m_popupRelay = new Relay(1);
	/// <summary>
	/// Formatted world-record strings indexed by GkLeaderboardManager.GetBoard; null or empty means
	/// nothing has been fetched yet, and Enter resets every slot to null.
	/// </summary>
	string[] m_worldRecords = new string[16];
    /// <summary>
    /// Keys from GetcurrentRequest for leaderboard requests sent but not yet answered, so the same
    /// board is never requested twice at once.
    /// </summary>
    List<string> m_listCurrentLeaderboard = new List<string>(5);
    /// <summary>
    /// Board of the track currently shown; a callback writes to the panel only when its board still
    /// matches this value.
    /// </summary>
    uint m_awaitingBoard;
    /// <summary>
    /// Handle of the pending delayed request, kept so that a newer selection can stop it before it
    /// fires.
    /// </summary>
    Coroutine m_delayGetWorldRecordCo;
    /// <summary>
    /// Leaving a room waits for two signals, the LeaveRoom callback and CONNECTION_SUCCEEDED, which
    /// may arrive in either order: the first sets this flag and the second closes the popup and
    /// goes back.
    /// </summary>
    bool m_isPhotonOrSessionXboxLeave;
    /// <summary>
    /// Shared generator used by Shuffle.
    /// </summary>
    static System.Random rng = new System.Random();

    public HD_TrackSelection_Championship ChampionshipCup => m_championshipCup;

    public bool IsRandomChampionship
    {
        get { return m_isRandomChampionship; }
        set { m_isRandomChampionship = value; }
    }


    /// <summary>
    /// These parameterless wrappers fit the no-argument onClick listeners and map each track button
    /// to positions 0 to 3.
    /// </summary>
    public void OnSubmitTrackOne()
    {
        OnSubmitTrack(0);
    }

    public void OnSubmitTrackTwo()
    {
        OnSubmitTrack(1);
    }

    public void OnSubmitTrackThree()
    {
        OnSubmitTrack(2);
    }

    public void OnSubmitTrackFour()
    {
        OnSubmitTrack(3);
    }
    /// <summary>
    /// Parameterless wrappers for SelectAction that pass button positions 0 to 3 to
    /// OnSelectedTrack.
    /// </summary>
    public void OnSelectedTrackOne()
    {
        OnSelectedTrack(0);
    }

    public void OnSelectedTrackTwo()
    {
        OnSelectedTrack(1);
    }

    public void OnSelectedTrackThree()
    {
        OnSelectedTrack(2);
    }

    public void OnSelectedTrackFour()
    {
        OnSelectedTrack(3);
    }

    /// <summary>
    /// Online, the caption comes from the championship and track stored on the button's item by
    /// SetButtonBackgroundOnline; offline, it needs a configured ChampionShipData and reads the
    /// track by button position, so button 2 shows "&lt;cup&gt; - TracksName[2]". The button is
    /// recorded as selected even when neither branch runs.
    /// </summary>
    public void OnSelectedTrack(int button)
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            PlayerGameEntities.ChampionShipDataList[m_itemsButtons[button].ChampionShipIndex].Localize();
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                // Online championship items are given championship index equal to their button
                // position, so the button number indexes the championship list directly.
                m_textCupCircuit.text = PlayerGameEntities.ChampionShipDataList[button].ChampionShipName;
            }
            else
            {
                m_textCupCircuit.text = PlayerGameEntities.ChampionShipDataList[m_itemsButtons[button].ChampionShipIndex].TracksName[m_itemsButtons[button].TrackIndex];
            }
        }
        else if (Singleton<GameConfigurator>.Instance.ChampionShipData != null)
        {
            // This runs in every offline mode; the panel is initialised for the track, but a world
            // record is fetched only in time trial.
            UpdateTimeTrialValues(button);
            m_textCupCircuit.text = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName + " - " + Singleton<GameConfigurator>.Instance.ChampionShipData.TracksName[button];
        }
        m_currentSelectedButton = button;
    }

    public void OnSelectedTrackRandom()
    {

        // The random slot has no single track, so the time-trial panel is hidden.
        m_timeTrialValues.gameObject.SetActive(false);
        m_currentSelectedButton = (int)BUTTON.TRACKRANDOM;// value to determine the position in the array of best time;
        if (GkNetMgr.Instance.IsConnected)
        {
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                // Only an online championship gets the grand-prix wording; every other case shows
                // the single-race random text.
                m_textCupCircuit.text = Localization.instance.Get("MENU_TRACK_SELECTION_GRAND_PRIX_RANDOM");
            }
            else
            {
                m_textCupCircuit.text = Localization.instance.Get("MENU_TRACK_SELECTION_SINGLE_RACE_RANDOM");
            }
        }
        else
        {
            m_textCupCircuit.text = Localization.instance.Get("MENU_TRACK_SELECTION_SINGLE_RACE_RANDOM");
        }
    }

    /// <summary>
    /// For any cup other than RANDOMCUP the name comes from the championship already configured in
    /// GameConfigurator, not from the cup argument.
    /// </summary>
    public void SetChampionshipInfoText(TAB cup)
    {
        if(cup == TAB.RANDOMCUP)
        {
            m_textCupCircuit.text = Localization.instance.Get("MENU_TRACK_SELECTION_GRAND_PRIX_RANDOM");
        }
        else
        {
            m_textCupCircuit.text = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName;
        }
    }

    /// <summary>
    /// Also resets the configured track index to 0, so a newly chosen championship starts from its
    /// first track.
    /// </summary>
    public void OnSelectChampionship(int iId)
    {
        m_currentChampionshipIndex = iId;
        Singleton<GameConfigurator>.Instance.SetChampionshipData(PlayerGameEntities.ChampionShipDataList[m_currentChampionshipIndex], false);
        Singleton<GameConfigurator>.Instance.CurrentTrackIndex = 0;
    }

    /// <summary>
    /// Online, this votes for slot 4, the room's random entry. Offline outside championship mode it
    /// picks a random championship and a random track 0 to 3, since the integer Random.Range
    /// excludes its upper bound. In offline championship mode it does nothing.
    /// </summary>
    public void OnSubmitTrackRandom()
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            OnSubmitTrack((int)BUTTON.TRACKRANDOM);
        }
        else
        {
            if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.CHAMPIONSHIP)
            {
                OnSelectChampionship(UnityEngine.Random.Range(0, PlayerGameEntities.ChampionShipDataList.Count));
                OnSubmitTrack(UnityEngine.Random.Range(0, 4));
            }
        }
    }

    /// <summary>
    /// Picks a random championship index within the list and starts from its first track.
    /// </summary>
    public void OnSubmitChampionshipRandom()
    {
        OnSelectChampionship(UnityEngine.Random.Range(0, PlayerGameEntities.ChampionShipDataList.Count));
        OnSubmitTrack(0);
    }

    /// <summary>
    /// Online, the button position is sent as the vote, not a track id; offline, the scene name
    /// comes from the configured championship's Tracks array, so the track must be inside that
    /// array's range. Both paths then open kart selection.
    /// </summary>
    public void OnSubmitTrack(int track)
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            GkNetMgr.Instance.VoteForTrack(track);
        }
        else
        {
            Singleton<GameConfigurator>.Instance.StartScene = Singleton<GameConfigurator>.Instance.ChampionShipData.Tracks[track];
            Singleton<GameConfigurator>.Instance.CurrentTrackIndex = track;
        }
        GoToKartSelection();
    }

    public override void OnSubmitAction()
    {
            // Only championship mode reacts to the submit action; track submission in the other
            // modes goes through the button onClick listeners.
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                if (IsRandomChampionship)
                {
                    OnSubmitChampionshipRandom();
                }
                else
                {
                    OnSubmitTrack(0);
                }
            }
    }

    /// <summary>
    /// Counts the championships whose saved state at the current difficulty is NEWUNLOCKED or
    /// UNLOCKED; every other state is excluded.
    /// </summary>
    public int AvailableChampionships()
    {
        int nbAvailable = 0;
        foreach (ChampionShipData stats in PlayerGameEntities.ChampionShipDataList)
        {
            if (Singleton<GameSaveManager>.Instance.GetChampionShipState(stats.name, Singleton<GameConfigurator>.Instance.Difficulty) == UnlockableItemSate.NEWUNLOCKED ||
                Singleton<GameSaveManager>.Instance.GetChampionShipState(stats.name, Singleton<GameConfigurator>.Instance.Difficulty) == UnlockableItemSate.UNLOCKED)
            {
                nbAvailable++;
            }
        }
        return nbAvailable;
    }

    /// <summary>
    /// Backgrounds come from the cup argument but track names from the configured ChampionShipData,
    /// so the cup should already be configured via OnSelectChampionship. The loop stops before the
    /// random slot.
    /// </summary>
    public void UpdateRacesButtons(int cup)
    {
        string CurrentTrackName = "";

        for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
        {
            
            m_itemsButtons[index].
                ChangeBackground(PlayerGameEntities.ChampionShipDataList[cup].Sprites[index]);
            
            CurrentTrackName = Singleton<GameConfigurator>.Instance.ChampionShipData.Tracks[index];
            int nbPuzzleUnlocked = 0;
            // Counts unlocked pieces; for example, if only "<track>_0" and "<track>_2" are
            // unlocked the item shows 2.
            for (int i=0;i< m_maxPuzzleNumber; i++)
            {
                if(Singleton<GameSaveManager>.Instance.IsPuzzlePieceUnlocked(CurrentTrackName + "_"+ i))
                {
                    nbPuzzleUnlocked++;
                }
            }
            m_itemsButtons[index].UpdatePuzzleText(nbPuzzleUnlocked);
            m_itemsButtons[index].UpdateTimeTrialText(CurrentTrackName);
        }

        // Skips the panel while the random slot is selected, because it has no track, and while
        // Enter is still running.
        if (m_currentSelectedButton != (int)BUTTON.TRACKRANDOM && m_hasFinishedEntering)
        {
            UpdateTimeTrialValues(m_currentSelectedButton);
        }

        // Keeps the index within the track names: with four names, index 4 (random) leaves the
        // caption unchanged.
        if (m_currentSelectedButton < Singleton<GameConfigurator>.Instance.ChampionShipData.TracksName.Length)
        {
            m_textCupCircuit.text = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName + " - " +
                                Singleton<GameConfigurator>.Instance.ChampionShipData.TracksName[m_currentSelectedButton];
        }
    }
 
    /// <summary>
    /// Championship mode shows the cup UI and random-cup tab and hides every track button,
    /// including the random one; other modes do the reverse.
    /// </summary>
    public void ShowChampionShipUi(bool isChampionShip)
    {
        m_championShipUIToShow.SetActive(isChampionShip);
        m_tabs[TAB.RANDOMCUP].gameObject.SetActive(isChampionShip);
        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].gameObject.SetActive(!isChampionShip);
        }
    }

    /// <summary>
    /// Initialises every tab, then builds each button's navigation and caches its first child's
    /// text label and its HD_TrackSelection_Item in button order.
    /// </summary>
    override public void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);
        for (int index = 0; index < m_tabs.Length; ++index)
        {
            m_tabs[index].gameObject.GetComponent<HD_TrackSelection_Tab>().Init();
        }

        for (int index = 0; index < m_buttons.Length; ++index)
        {

            m_buttons[index].navigation = GetSelectableNavigation(m_buttons.RawArray, index);
            m_buttonsLabels[index] = m_buttons[index].transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            m_itemsButtons.Add(m_buttons[index].GetComponent<HD_TrackSelection_Item>());
        }

        
    }

    /// <summary>
    /// Each entry rebuilds the page from the connection state and game mode, then registers
    /// listeners and selects the first track button.
    /// </summary>
    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        m_hasFinishedEntering = false;
        if (GkNetMgr.Instance.IsDisconnected)
        {
            m_header.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.DIFFICULTY);
        }


        else
        {
            m_header.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GAME_MODE);
        }

        // On a disconnect or kick the method returns before any listener is added, and
        // m_hasFinishedEntering stays false.
        if (GkNetMgr.Instance.CheckForDisconnectOrKickAfterLoading(true))
        {
            return;
        }
        m_hasAskedToLeaveRoom = false;


        m_networkTimerDisplay.StopNetworkDisplay();

        // Clearing the cache and the in-flight list makes world records load again on each entry.
        for (int i = 0; i < m_worldRecords.Length; ++i)
        {
            m_worldRecords[i] = null;
        }

        m_listCurrentLeaderboard.Clear();
        m_showGamerCardButton.gameObject.SetActive(false);
        m_InvitPlayerButton.gameObject.SetActive(false);

        if (GkNetMgr.Instance.IsConnected)
        {
            m_soloContainer.SetActive(false);
            m_multiContainer.SetActive(true);

            if (Singleton<GameConfigurator>.Instance.GameModeType==E_GameModeType.SINGLE)
            {
                m_multiDescriptionTitle.text = Localization.instance.Get("MENU_TRACK_SELECTION_MULTI_SINGLE_RACE_TITLE");
            }

            else
            {
                m_multiDescriptionTitle.text = Localization.instance.Get("MENU_TRACK_SELECTION_MULTI_GRAND_PRIX_TITLE");
            }

            MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, true);
            GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnEndSynchronization, true);
            // Only the master client writes the room's track list; other clients pick it up
            // through TRACKS_SELECTION_UPDATED.
            if (GkNetMgr.Instance.IsMasterClient)
            {
                SetShuffledTracksOnline();
            }
            // If the room has no track list yet this does nothing, and the later
            // TRACKS_SELECTION_UPDATED event fills in the backgrounds.
            SetButtonBackgroundOnline();
            UpdateVotes();
            m_timeTrialValues.gameObject.SetActive(false);
            // Unlike the offline loops, this loop includes the random slot, because it can receive
            // votes too.
            for (int index = 0; index < m_itemsButtons.Count; ++index)
            {
                m_itemsButtons[index].ManageShowPuzzlesAndDeactivateTimeTrial();
            }
            ShowChampionShipUi(false);
            GkNetMgr.Instance.StartTimer(GkNetMgr.TimerState.TRACK_KART_SELECTION);
            m_networkTimerDisplay.StartNetworkDisplay();
        }
        else
        {
            m_soloContainer.SetActive(true);
            m_multiContainer.SetActive(false);
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.SINGLE)
            {
                if (m_timeTrialValues.gameObject.activeSelf)
                {
                    m_timeTrialValues.gameObject.SetActive(false);
                }
                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    m_itemsButtons[index].ManageShowPuzzlesAndDeactivateTimeTrial();
                }
                ShowChampionShipUi(false);
            }
            else if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                ShowChampionShipUi(true);
                if (m_timeTrialValues.gameObject.activeSelf)
                {
                    m_timeTrialValues.gameObject.SetActive(false);
                }
            }

            else if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL)
            {

                // Time trial shows the record panel and switches the track items from puzzles to
                // time-trial display.
                m_timeTrialValues.gameObject.SetActive(true);
                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    m_itemsButtons[index].ManageShowTimeTrialAndDeactivatePuzzles();
                }
                ShowChampionShipUi(false);

            }
            SelectTabOnEnter(m_tabs[TAB.LASAGNACUP], useLastSelection);
        }

        // These registrations are paired one-to-one with the removals in Exit, so entering the
        // page again does not add a second copy of each listener.
        m_buttons[(int)BUTTON.TRACKONE].onClick.AddListener(OnSubmitTrackOne);
        m_buttons[(int)BUTTON.TRACKTWO].onClick.AddListener(OnSubmitTrackTwo);
        m_buttons[(int)BUTTON.TRACKTHREE].onClick.AddListener(OnSubmitTrackThree);
        m_buttons[(int)BUTTON.TRACKFOUR].onClick.AddListener(OnSubmitTrackFour);
        m_buttons[(int)BUTTON.TRACKRANDOM].onClick.AddListener(OnSubmitTrackRandom);

        m_buttons[(int)BUTTON.TRACKONE].SelectAction.AddListener(OnSelectedTrackOne);
        m_buttons[(int)BUTTON.TRACKTWO].SelectAction.AddListener(OnSelectedTrackTwo);
        m_buttons[(int)BUTTON.TRACKTHREE].SelectAction.AddListener(OnSelectedTrackThree);
        m_buttons[(int)BUTTON.TRACKFOUR].SelectAction.AddListener(OnSelectedTrackFour);
        m_buttons[(int)BUTTON.TRACKRANDOM].SelectAction.AddListener(OnSelectedTrackRandom);
        SelectButtonOnEnter(m_buttons[(int)BUTTON.TRACKONE], useLastSelection);
        m_hasFinishedEntering = true;
    }

    /// <summary>
    /// Undoes Enter: removes the same listeners, hides the room page, unregisters the
    /// synchronisation callback and stops the timer display.
    /// </summary>
    public override void Exit()
    {
        m_buttons[(int)BUTTON.TRACKONE].onClick.RemoveListener(OnSubmitTrackOne);
        m_buttons[(int)BUTTON.TRACKTWO].onClick.RemoveListener(OnSubmitTrackTwo);
        m_buttons[(int)BUTTON.TRACKTHREE].onClick.RemoveListener(OnSubmitTrackThree);
        m_buttons[(int)BUTTON.TRACKFOUR].onClick.RemoveListener(OnSubmitTrackFour);
        m_buttons[(int)BUTTON.TRACKRANDOM].onClick.RemoveListener(OnSubmitTrackRandom);

        m_buttons[(int)BUTTON.TRACKONE].SelectAction.RemoveListener(OnSelectedTrackOne);
        m_buttons[(int)BUTTON.TRACKTWO].SelectAction.RemoveListener(OnSelectedTrackTwo);
        m_buttons[(int)BUTTON.TRACKTHREE].SelectAction.RemoveListener(OnSelectedTrackThree);
        m_buttons[(int)BUTTON.TRACKFOUR].SelectAction.RemoveListener(OnSelectedTrackFour);
        m_buttons[(int)BUTTON.TRACKRANDOM].SelectAction.RemoveListener(OnSelectedTrackRandom);

        MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, false);

        GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnEndSynchronization, false);

        base.Exit();

        m_networkTimerDisplay.StopNetworkDisplay();
    }

    /// <summary>
    /// Runs only while the room has no track list, so the list is written once per room. The array
    /// has one entry per button and the last entry is the random slot.
    /// </summary>
    void SetShuffledTracksOnline()
    {
        if (GkNetMgr.Instance.CurrentRoom.MenuTracks == null)
        {
            

            var roomTracks = new TrackId[m_buttons.Length];
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    // In championship mode, slot i is given track 0 of championship i.
                    GkUtils.GetTrackIdFromChampionshipAndTrack(index, 0, out roomTracks[index]);
                }

                // The random slot gets track 0 of a championship drawn from 0 to 3.
                GkUtils.GetTrackIdFromChampionshipAndTrack(UnityEngine.Random.Range(0, 4), 0, out roomTracks[m_buttons.Length -1]);
            }
            else
            {
                // Every TrackId except the NONE and COUNT markers is collected and shuffled, and
                // the first four become the room's choices.
                var allTracks = new List<TrackId>();
                foreach (TrackId track in Enum.GetValues(typeof(TrackId)))
                {
                    if (track != TrackId.NONE && track != TrackId.COUNT)
                    {
                        allTracks.Add(track);
                    }
                }
                allTracks = Shuffle(allTracks);

                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    roomTracks[index] = allTracks[index];
                }
                // The integer Random.Range excludes 16, so the value cast to TrackId is from 0 to
                // 15.
                roomTracks[m_buttons.Length - 1] = (TrackId)UnityEngine.Random.Range(0, 16);
            }

            

            GkNetMgr.Instance.SetMenuTracks(roomTracks, OnSetMenuTracksCompleted);
        }
    }

    /// <summary>
    /// New players are let into the room only after the track list has been stored.
    /// </summary>
    void OnSetMenuTracksCompleted()
    {
        GkNetMgr.Instance.OpenRoomToNewPlayers(true);
    }

    /// <summary>
    /// Does nothing until the room has a track list. In single-race mode each track id is split
    /// into championship and track to pick the sprite, and the result is stored on the item for
    /// OnSelectedTrack. In championship mode a generic background is used and the item gets
    /// championship index equal to its position with track 0.
    /// </summary>
    void SetButtonBackgroundOnline()
    {
        if (GkNetMgr.Instance.CurrentRoom.MenuTracks != null)
        {
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.SINGLE)
            {
                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    int grandPrixIndex;
                    int trackIndex;
                    GkUtils.GetChampionshipAndTrackFromTrackId(GkNetMgr.Instance.CurrentRoom.MenuTracks[index], out grandPrixIndex, out trackIndex);
                    m_itemsButtons[index].ChangeBackground(PlayerGameEntities.ChampionShipDataList[grandPrixIndex].Sprites[trackIndex]);
                    m_itemsButtons[index].SetTrackIdChampionShipIndexTrackIndex(GkNetMgr.Instance.CurrentRoom.MenuTracks[index], grandPrixIndex, trackIndex);
                }

            }
            else if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
            {
                for (int index = 0; index < m_itemsButtons.Count - 1; ++index)
                {
                    m_itemsButtons[index].ChangeBackground(UISprites.GrandPrixBackGround[index]);
                     m_itemsButtons[index].SetTrackIdChampionShipIndexTrackIndex(GkNetMgr.Instance.CurrentRoom.MenuTracks[index], index, 0);
                }
            }
            GkEventSystem.Current.SelectButton(m_buttons[0], 0);
        }
    }


    /// <summary>
    /// A Fisher–Yates shuffle of a copy, so the caller's list is unchanged. With four items the
    /// loop swaps position 3, then 2, then 1 with a random index from 0 up to that position.
    /// </summary>
    public List<T> Shuffle<T>(List<T> list)
    {
        List<T> listToGet = list;
        int n = listToGet.Count;
        List<T> newList = new List<T>(n);
        newList.AddRange(listToGet);
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = newList[k];
            newList[k] = newList[n];
            newList[n] = value;
        }
        return newList;
    }

    /// <summary>
    /// Online, this shows a leaving popup and starts the two-signal leave described on
    /// m_isPhotonOrSessionXboxLeave; offline, it returns to the previous menu at once.
    /// </summary>
    public override void OnCancelAction()
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            PopupManager.OpenPopup(Localization.instance.Get("POPUP_LEAVING_ROOM"), PopupHD.POPUP_TYPE.LOADING, PopupHD.POPUP_PRIORITY.NORMAL, m_popupRelay);
            m_hasAskedToLeaveRoom = true;
            m_isPhotonOrSessionXboxLeave = false;
            GkNetMgr.Instance.LeaveRoom(OnLeaveCallback);     
        }
        else
        {
            AskPreviousMenu(this);
        }
    }
	
	/// <summary>
	/// Passes the saved rank for this championship at the current difficulty to the cup display.
	/// </summary>
	public void RefreshRarityCup(int cup)
	{
		var nbTrophies = Singleton<GameSaveManager>.Instance.GetRank(PlayerGameEntities.ChampionShipDataList[cup].name, Singleton<GameConfigurator>.Instance.Difficulty);
		m_championshipCup.ChangeRarity(nbTrophies, cup);
	}
	
    /// <summary>
    /// Each button position is used as an index into ChampionShipDataList, so the list must have at
    /// least as many entries as there are buttons.
    /// </summary>
    public void RefreshChampionship()
    {
        for (int index = 0; index < m_buttons.Length; ++index)
        {
            UnlockableItemSate state;
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL)
            {
                // A championship pass for this championship whose state is not the default forces
                // the entry to unlocked; in time trial the pass difficulty is not checked.
                if(Singleton<GameConfigurator>.Instance.ChampionshipPass != null && 
                    Singleton<GameConfigurator>.Instance.ChampionshipPass.ChampionshipSelectionned == PlayerGameEntities.ChampionShipDataList[index]
                    && Singleton<GameConfigurator>.Instance.ChampionshipPass.State != default(EChampionshipPassState))
                {
                    state = UnlockableItemSate.UNLOCKED;
                }
                else
                {
                    var stateEasy = Singleton<GameSaveManager>.Instance.GetChampionShipState(PlayerGameEntities.ChampionShipDataList[index].name, Difficulty.EASY);
                    var stateNormal = Singleton<GameSaveManager>.Instance.GetChampionShipState(PlayerGameEntities.ChampionShipDataList[index].name, Difficulty.NORMAL);
                    var stateHard = Singleton<GameSaveManager>.Instance.GetChampionShipState(PlayerGameEntities.ChampionShipDataList[index].name, Difficulty.HARD);

                    // Without such a pass, time trial takes the state with the greatest underlying
                    // enum value across the three difficulties.
                    state = stateNormal > stateHard ? stateNormal : stateHard;
                    state = stateEasy > state ? stateEasy : state;
                }
            }
            else
            {
                if (Singleton<GameConfigurator>.Instance.ChampionshipPass != null &&
                    Singleton<GameConfigurator>.Instance.ChampionshipPass.ChampionshipSelectionned == PlayerGameEntities.ChampionShipDataList[index]
                    && Singleton<GameConfigurator>.Instance.ChampionshipPass.State != default(EChampionshipPassState) &&
                    Singleton<GameConfigurator>.Instance.ChampionshipPass.Difficulty == Singleton<GameConfigurator>.Instance.Difficulty)
                {
                    state = UnlockableItemSate.UNLOCKED;
                }
                else
                {
                    state = Singleton<GameSaveManager>.Instance.GetChampionShipState(PlayerGameEntities.ChampionShipDataList[index].name, Singleton<GameConfigurator>.Instance.Difficulty);
                }   
            }


            // Locked and unlocked championships both stay visible; HIDDEN and any value not listed
            // hide the button.
            switch (state)
            {
                case UnlockableItemSate.NEWUNLOCKED:
                case UnlockableItemSate.UNLOCKED:
                    m_buttons[index].gameObject.SetActive(true);
                break;
                case UnlockableItemSate.NEWLOCKED:
                case UnlockableItemSate.LOCKED:
                    m_buttons[index].gameObject.SetActive(true);
                break;
                case UnlockableItemSate.HIDDEN:
                default:
                    m_buttons[index].gameObject.SetActive(false);
                break;
            }
        }

        
    }

    /// <summary>
    /// The success flag is not read; this callback only counts as one of the two signals needed to
    /// finish leaving.
    /// </summary>
    protected void OnLeaveCallback(bool success)
    {
        if (m_isPhotonOrSessionXboxLeave)
        {
            m_popupRelay.Dispatch();
            AskPreviousMenu(this);
        }
        else
        {
            m_isPhotonOrSessionXboxLeave = true;
        }
    }

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch(evt)
        {
			case GkNetMgr.Event.CONNECTION_LOST:
                if (m_hasAskedToLeaveRoom)
                {
                    m_popupRelay.Dispatch();
                }
                // The null-conditional call skips the disconnect handling if the network manager
                // instance is already gone.
                GkNetMgr.Instance?.HandleDisconnectOrKick(evt, true);
                break;

			case GkNetMgr.Event.CONNECTION_SUCCEEDED:
                // During a leave, reconnection is the other of the two signals and stops here;
                // otherwise it is handled as a disconnect or kick.
                if (m_hasAskedToLeaveRoom)
				{
					if (m_isPhotonOrSessionXboxLeave)
					{
                        m_popupRelay.Dispatch();
                        AskPreviousMenu(this);
					}
					else
					{
                        m_isPhotonOrSessionXboxLeave = true;
                    }
                    return;
				}
				else
				{
                    GkNetMgr.Instance.HandleDisconnectOrKick(evt, true);
                }
                break;

            case GkNetMgr.Event.TRACKS_SELECTION_UPDATED:
                SetButtonBackgroundOnline();
                break;

            case GkNetMgr.Event.OTHER_PLAYER_LEFT_ROOM:
            case GkNetMgr.Event.PLAYER_TRACK_VOTE_UPDATED:
                UpdateVotes();
                break;
            case GkNetMgr.Event.MUST_GO_TO_RACE:
                // Restores the saved character, kart and accessories before the race starts.
                UseLastSavePlayerConfig();
                GameManager.StartFirstRace();
                break;
        }
    }

    protected void OnEndSynchronization(GkNetMgr.SynchroPoint point)
    {
        // on ready point, master client must select race for everyone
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
    /// Counts, for each button position, the players whose TrackVote equals that position; for
    /// example, votes 1, 1 and 4 show 2 on button 1, 1 on button 4 and 0 on the others.
    /// </summary>
    void UpdateVotes()
    {
        for (int index = 0; index < m_itemsButtons.Count; ++index)
        {
            int nbVotes = 0;
            foreach (GkNetMgr.Player player in GkNetMgr.Instance.Players.Values)
            {
                if (player.TrackVote == index)
                {
                    ++nbVotes;
                }
            }
            m_itemsButtons[index].ShowVote(true);
            m_itemsButtons[index].SetVote(nbVotes);
        }
    }

    /// <summary>
    /// Writes the saved character, kart, hat and kart custom into player config slot 0, looking up
    /// the hat and custom objects by their saved ids.
    /// </summary>
    void UseLastSavePlayerConfig()
    {
        ECharacter lastCharacter;
        ECharacter lastKart;
        string lastHatId;
        string lastCustomId;

        Singleton<GameSaveManager>.Instance.GetPlayerConfig(out lastCharacter, out lastKart, out lastCustomId, out lastHatId);
        PlayerConfig config = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0);
        config.Character = lastCharacter;
        config.Kart = lastKart;
        config.m_oHat = PlayerGameEntities.HatDictionary[lastHatId];
        config.m_oKartCustom = PlayerGameEntities.KartCustomDictionary[lastCustomId];
    }

    void SetLocalizationTexts()
    {
        // Returns early when localization is not ready yet.
        Localization localization = Localization.instance;
        if(localization == null)
            return;

        m_buttonsLabels[(int)BUTTON.TRACKONE].text = localization.Get("MENU_GAMEMODE_SINGLERACE");
        m_buttonsLabels[(int)BUTTON.TRACKTWO].text = localization.Get("MENU_GAMEMODE_CHAMPIONSHIP");
        m_buttonsLabels[(int)BUTTON.TRACKTHREE].text = localization.Get("MENU_GAMEMODE_TIMETRIAL");
        m_buttonsLabels[(int)BUTTON.TRACKFOUR].text = localization.Get("MENU_GAMEMODE_TIMETRIAL");
        m_buttonsLabels[(int)BUTTON.TRACKRANDOM].text = localization.Get("MENU_GAMEMODE_TIMETRIAL");
    }

    /// <summary>
    /// Passes this page as the menu to return to from kart selection.
    /// </summary>
    void GoToKartSelection()
    {
        AskNextMenu(MenuManager.GetCurrentKartSelection(), this);
    }


    /// <summary>
    /// Builds the in-flight key, for example "2_3" for grand prix 2 and track 3.
    /// </summary>
    string GetcurrentRequest(int grandPrixId, int trackId)
    {
        return grandPrixId + "_" + trackId;
    }

    /// <summary>
    /// Clears the in-flight key, then either stores the formatted time or, on failure, fills every
    /// cache slot with the default time string. The panel is updated only if this board is still
    /// the one on screen.
    /// </summary>
    void GetOnlineWorldRecordCallback(int grandPrixId, int trackId, TimeSpan time, bool isSuccess)
    {
        var awaitingBoard = GkLeaderboardManager.GetBoard(grandPrixId, trackId);
        m_listCurrentLeaderboard.Remove(GetcurrentRequest(grandPrixId, trackId));
        if (!isSuccess)
        {
            FailToRetrieveWorldRecord();
        }
        else
        {
            m_worldRecords[awaitingBoard] = time.FormatRaceTime();
        }

        if(m_awaitingBoard == awaitingBoard)
        {
            m_timeTrialValues.SetWorldRecord(m_worldRecords[awaitingBoard]);
        }
    }

    
    /// <summary>
    /// The panel is initialised from the configured championship, using the button position as the
    /// track index. In time trial, a fetch is scheduled only when the board has no cached string
    /// and no request in flight; otherwise the cached value is shown, which during a request is the
    /// placeholder set by DelayGetWorldRecord.
    /// </summary>
    void UpdateTimeTrialValues(int button)
    {
        string trackName = Singleton<GameConfigurator>.Instance.ChampionShipData.Tracks[button];
        m_isTimeTrial = Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL;
        var gpIndex = Singleton<GameConfigurator>.Instance.ChampionShipData.Index;
        var trackIndex = button;
        m_timeTrialValues.Init(gpIndex, trackIndex, trackName, m_isTimeTrial, false);

        if (m_isTimeTrial)
        {
            m_awaitingBoard = GkLeaderboardManager.GetBoard(gpIndex, trackIndex);
            if (string.IsNullOrEmpty(m_worldRecords[m_awaitingBoard]) && !m_listCurrentLeaderboard.Contains(GetcurrentRequest(gpIndex, trackIndex)))
            {
                // Stopping the earlier coroutine means that quickly moving across buttons sends
                // only the request for the last one selected.
                if(m_delayGetWorldRecordCo != null)
                {
                    StopCoroutine(m_delayGetWorldRecordCo);
                }
                m_delayGetWorldRecordCo = StartCoroutine(DelayGetWorldRecord(gpIndex, trackIndex));
            }
            else
            {
                m_timeTrialValues.SetWorldRecord(m_worldRecords[m_awaitingBoard]);
            }
        }
    }

    /// <summary>
    /// Filling every slot, not just the failed one, means no board is requested again until Enter
    /// clears the cache.
    /// </summary>
    void FailToRetrieveWorldRecord()
    {
        TimeSpan defaultTime = default(TimeSpan);
        string defaultMessage = defaultTime.FormatRaceTime();

        for (int i = 0; i < m_worldRecords.Length; ++i)
        {
            m_worldRecords[i] = defaultMessage;
        }
    }

    /// <summary>
    /// After the delay a default-time placeholder is cached and the key is marked in flight, so
    /// later selections of this board show the placeholder instead of sending another request. The
    /// handle is cleared once the request is sent.
    /// </summary>
    IEnumerator DelayGetWorldRecord(int grandPrixId, int trackId)
    {
        yield return WAIT_DELAY_BEFORE_CALLING_LEADERBOARD;
        TimeSpan defaultTime = default(TimeSpan);
        m_worldRecords[GkLeaderboardManager.GetBoard(grandPrixId, trackId)] = defaultTime.FormatRaceTime();
        m_listCurrentLeaderboard.Add(GetcurrentRequest(grandPrixId, trackId));
        GkLeaderboardManager.GetWorldRecord(grandPrixId, trackId, GetOnlineWorldRecordCallback);
        m_delayGetWorldRecordCo = null;
    }
}
