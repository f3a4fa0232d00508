/*
 * Shows a finished race's results as a leaderboard of eight pre-built rows, which a coroutine
 * reveals one after another. Enter reads the game mode, starts the results timer and opens the
 * RACE state. In a championship, a submit moves to the GRAND_PRIX state, which shows the cup
 * standings with the same rows. Each row's rank, points, name, highlight and backgrounds come from
 * RankingManager score data, and a row with the same points as the row above takes that row's
 * rank. Offline, a submit after the reveal goes to the rewards page; online, network events decide
 * when to leave for the next race or for track selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuHDResultsLeaderboard : AbstractMenuHD
{
    #region Events



    #endregion

    #region Delegates


    #endregion

    #region Public



    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        // Creates one row for each slot in m_players (eight) under the leaderboard root; the rows
        // live on across Enter calls and are only hidden and refilled.
        for (int i = 0; i < m_players.Length; ++i)
        {
            GameObject playerObj = Instantiate(m_leaderboardPlayerPrefab, m_rootLeaderboard);
            m_players[i] = playerObj.GetComponent<LeaderboardPlayer>();
        }
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        // Cached so later state changes and network events act on the mode the page was entered
        // with.
        m_gameMode = Singleton<GameConfigurator>.Instance.GameModeType;

        m_trackTitle.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);

        m_congratulationText.text = Localization.instance.Get("HUD_SUCCESS");
        m_congratulationRoot.SetActive(false);

        // Next is shown and the gamer card button hidden; ActivateInputBarButton also shows or
        // hides the bar the two buttons share.
        ActivateInputBarButton(m_nextButton, true);
        ActivateInputBarButton(m_showGamerCardButton, false);

        m_networkTimerDisplay.StopNetworkDisplay();
        // The results timer is started even offline; the timer display only follows it while
        // connected.
        GkNetMgr.Instance.StartTimer(GkNetMgr.TimerState.RESULTS);
        if (GkNetMgr.Instance.IsConnected)
        {
            m_networkTimerDisplay.StartNetworkDisplay();
        }

        // Starting at RACE hides all rows and begins the reveal.
        ChangeState(STATE.RACE);
    }

    public override void Exit()
    {
        base.Exit();

        m_networkTimerDisplay.StopNetworkDisplay();
    }

    /// <summary>
    /// NONE, the value before the first Enter, ignores submits.
    /// </summary>
    public override void OnSubmitAction()
    {
        switch (m_currentState)
        {
            case STATE.RACE:
                OnSubmitRace();
                break;
            case STATE.GRAND_PRIX:
                OnSubmitGrandPrix();
                break;
            case STATE.NONE:
            default:
                break;
        }
    }

    #endregion

    #region Private & Protected

    [SerializeField]
    private float m_playerShownDelay = 0.1f;

    /// <summary>
    /// Hold the previous row's points and rank so the next row can reuse that rank on equal points;
    /// -1 keeps the first row from matching.
    /// </summary>
    private int m_lastShownPlayerScore = -1;
    private int m_lastShownPlayerRank = -1;

    /// <summary>
    /// Eight slots; Init fills each with an instantiated row, and ShowResults asks for score data
    /// for each index from 0 to 7.
    /// </summary>
    private LeaderboardPlayer[] m_players = new LeaderboardPlayer[8];

    [Header("Leaderboard objects")]
    [SerializeField]
    private GameObject m_leaderboardPlayerPrefab = default;

    [SerializeField]
    private Transform m_rootLeaderboard = default;

    [SerializeField]
    private PlayerTypeSprites m_backgroundsSprites = default;

    [SerializeField]
    private PlayerTypeSprites m_slotsBackgroundsSprites = default;

    [SerializeField]
    private RankTextMaterials m_rankTextMaterials = default;

    [Header("Congratulation title")]
    [SerializeField]
    private GameObject m_congratulationRoot = default;

    [SerializeField]
    private TextMeshProUGUI m_congratulationText = default;

    [Header("Other")]
    [SerializeField]
    private CommonMenuHeaderInfos m_trackTitle = default;

    [SerializeField]
    private InputBarButton m_nextButton = default;

    [SerializeField]
    private InputBarButton m_showGamerCardButton = default;

    [Header("Network")]
    [SerializeField]
    private TimerDisplay m_networkTimerDisplay = default;

    private E_GameModeType m_gameMode;

    private STATE m_currentState;

    private bool m_appearing;

    /// <summary>
    /// Handle of the running reveal; ShowResults sets it back to null when it finishes.
    /// </summary>
    Coroutine m_showResultsCo;

    protected override void OnNetworkEvent(GkNetMgr.Event evt)
    {
        switch (evt)
        {
            // Both exit events stop a running reveal, then go either to the next championship race
            // or back to track selection.
            case GkNetMgr.Event.MUST_EXIT_RESULTS:
                {
                    if (m_showResultsCo != null)
                    {
                        StopCoroutine(m_showResultsCo);
                    }

                    if (m_gameMode == E_GameModeType.CHAMPIONSHIP)
                    {
                        GameManager.StartNextChampionshipRace();
                    }
                    else
                    {
                        MenuManager.GoToMenuFromRace(PAGE.TRACKSELECTION_MENU, "MenuRoot");
                    }
                }
                break;
            case GkNetMgr.Event.MASTER_CLIENT_SWITCHED:
                {
                    // A master client switch also stops the shared timer before leaving.
                    GkNetMgr.Instance.StopTimer();

                    if (m_showResultsCo != null)
                    {
                        StopCoroutine(m_showResultsCo);
                    }

                    if (m_gameMode == E_GameModeType.CHAMPIONSHIP)
                    {
                        GameManager.StartNextChampionshipRace();
                    }
                    else
                    {
                        MenuManager.GoToMenuFromRace(PAGE.TRACKSELECTION_MENU, "MenuRoot");
                    }
                }
                break;
            default:
                break;
        }
    }

    private void OnSubmitRace()
    {
        // A submit during a reveal only completes it; a later submit acts on the state.
        if(m_appearing)
        {
            SkipAppearing();
            return;
        }
        else if(m_gameMode == E_GameModeType.CHAMPIONSHIP)
        {
            // Championship races show the cup standings next instead of leaving.
            ChangeState(STATE.GRAND_PRIX);
        }
        else if(GkNetMgr.Instance.IsDisconnected)
        {
            // Online, the page waits for the exit network event, so a submit only leaves when
            // disconnected.
            AskNextMenu(PAGE.REWARDS, this);
        }
    }

    private void OnSubmitGrandPrix()
    {
        if(m_appearing)
        {
            SkipAppearing();
            return;
        }
        else if (GkNetMgr.Instance.IsDisconnected)
        {
            AskNextMenu(PAGE.REWARDS, this);
        }
    }

    private void SkipAppearing()
    {
        // The running reveal is replaced by an instant one, which fills every row in a single
        // frame and then clears m_appearing.
        StopCoroutine(m_showResultsCo);
        m_showResultsCo = StartCoroutine(ShowResults(true));
    }


    private void ChangeState(STATE newState)
    {
        m_currentState = newState;
        // Online, Next is hidden for single races and for the cup standings, where a network event
        // ends the page; in a championship race it stays so the player can move on to the
        // standings.
        if (GkNetMgr.Instance.IsConnected)
        {
            if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.SINGLE ||
                m_currentState == STATE.GRAND_PRIX)
            {
                ActivateInputBarButton(m_nextButton, false);
            }
        }

        // Rows are hidden before the new reveal so values from the previous state are not seen.
        for (int i = 0; i < m_players.Length; ++i)
        {
            m_players[i].Show(false);
        }

        m_trackTitle.SetTitleText(GetTrackTitleText(newState));

        m_showResultsCo = StartCoroutine(ShowResults());
    }

    private string GetTrackTitleText(STATE state)
    {
        Localization loc = Localization.instance;

        if (state == STATE.RACE)
        {
            string titlePattern, gmText;

            if (m_gameMode == E_GameModeType.SINGLE)
            {
                titlePattern = loc.Get("HUD_DYN_SINGLE_RACE_RESULTS");
                gmText = loc.Get("MENU_BT_SINGLERACE");

                return string.Format(titlePattern, gmText);
            }
            else
            {
                string roundPattern = loc.Get("HUD_DYN_CHAMPIONSHIP_ROUND");
                string cupName = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName;
                // The round is shown one-based, so track index 2 gives round 3 of the cup.
                string cupRound = (Singleton<GameConfigurator>.Instance.CurrentTrackIndex + 1).ToString();

                return string.Format(roundPattern, cupName, cupRound);
            }
        }
        else
        {
            string titlePattern = loc.Get("HUD_DYN_CHAMPIONSHIP_GENERAL");
            string cupName = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName;

            return string.Format(titlePattern, cupName);
        }
    }

    private IEnumerator ShowResults(bool instant = false)
    {
        m_appearing = true;

        RankingManager rankManager = Singleton<GameConfigurator>.Instance.RankingManager;
        WaitForSeconds waitBetweenPlayers = new WaitForSeconds(m_playerShownDelay);

        Action<int, RankingManager> SetPlayerValues;

        // The delegate is chosen once, so every row in this pass uses either race scores or
        // championship totals.
        if (m_currentState == STATE.GRAND_PRIX)
        {
            SetPlayerValues = SetPlayerValuesGrandPrix;
        }
        else
        {
            SetPlayerValues = SetPlayerValuesSingleRace;
        }

        m_lastShownPlayerRank = -1;
        m_lastShownPlayerScore = -1;

        // Row i shows the i-th entry from RankingManager; when instant is set no wait is yielded,
        // so all rows fill at once.
        for (int i = 0; i < m_players.Length; ++i)
        {
            m_players[i].Show(true);

            SetPlayerValues(i, rankManager);

            if (!instant)
            {
                yield return waitBetweenPlayers;
            }
        }

        m_appearing = false;
        m_showResultsCo = null;
    }

    private void SetPlayerValuesSingleRace(int i, RankingManager rankManager)
    {
        RaceScoreData scoreData = rankManager.GetRaceScoreData(i);
        SetPlayerValues(i, scoreData.Rank, scoreData.RaceScore, scoreData);
    }

    private void SetPlayerValuesGrandPrix(int i, RankingManager rankManager)
    {
        ChampionShipScoreData scoreData = rankManager.GetChampionshipScoreData(i);
        SetPlayerValues(i, scoreData.ChampionshipPosition, scoreData.ChampionshipScore, scoreData);
    }

    private void SetPlayerValues(int i, int rank, int scorePoints, RaceScoreData scoreData)
    {
        // The kart is found by the score entry's driver id, and the player data by the kart's
        // driver id.
        Kart kart = Singleton<GameManager>.Instance.GameMode.GetKart(scoreData.DriverId);
        PlayerData playerData = Singleton<GameConfigurator>.Instance.PlayerDataList[kart.DriverId];

        // For points 20, 15, 15 with ranks 0, 1, 2, the rows show ranks 0, 1, 1; the shared rank
        // also picks the text material and the AI background.
        if (scorePoints == m_lastShownPlayerScore)
        {
            rank = m_lastShownPlayerRank;
        }

        m_players[i].Index = i;
        m_players[i].PlayerUniqueId = GetPlayerUniqueId(kart.Driver, playerData);

        m_players[i].SetRank(rank);
        m_players[i].SetName(GetPlayerName(kart, playerData, scoreData.IsAI), scoreData.IsAI);
        m_players[i].SetSlots(playerData);
        m_players[i].SetPoints(scorePoints, GetTextMaterial(rank));

        // The congratulation banner appears only for a human in first place in single race mode;
        // Enter hides it again.
        bool congrats = (rank == 0) && !scoreData.IsAI && m_gameMode == E_GameModeType.SINGLE;

        m_players[i].SetCongrats(congrats, GetPlayerColor(playerData, scoreData.IsAI));

        if (congrats)
        {
            m_congratulationRoot.SetActive(true);
        }

        PLAYER_TYPE playerType = GetPlayerType(rank, kart.Driver.LocalHumanId, kart.GetControlType());

        m_players[i].SetBackgrounds(
            m_backgroundsSprites[(int)playerType],
            m_slotsBackgroundsSprites[(int)playerType]
        );

        m_lastShownPlayerScore = scorePoints;
        m_lastShownPlayerRank = rank;
    }

    private string GetPlayerName(Kart kart, PlayerData playerData, bool isAi)
    {
        string playerName = "";

        // AI rows use the character value's name and network players their pseudonym; local humans
        // use the first profile's nickname when playing alone and a split screen name otherwise;
        // any other control type gets an empty name.
        if (isAi)
        {
            playerName = playerData.Character.ToString();
        }
        else if (kart.GetControlType() == RcVehicle.ControlType.Net)
        {
            playerName = playerData.Pseudo;
        }
        else if(kart.GetControlType() == RcVehicle.ControlType.Human)
        {
            if(Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
            {
                playerName = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0).PlayerHandle.Nickname;
            }
            else
            {
                playerName = PlayersNames.GetDriverNameSplitScreen(kart.Driver, playerData);
            }
        }

        return playerName;
    }

    private string GetPlayerUniqueId(Driver driver, PlayerData playerData)
    {
        string playerUniqueId = "";

        // Only human drivers in a Photon cloud network game get an online id; everyone else gets
        // an empty string.
        if (Singleton<GameConfigurator>.Instance.IsNetworkGame && 
            GkNetMgr.Instance.Network == GkNetMgr.NetworkType.PHOTON_CLOUD && driver.IsHuman)
        {
            playerUniqueId = playerData.PlayerOnlineId;
        }

        return playerUniqueId;
    }

    private RANK GetRankEnum(int rank)
    {
        // Ranks are zero-based: 0, 1 and 2 map to the podium entries and anything else to OTHER.
        switch (rank)
        {
            case 0:
                return RANK.FIRST;
            case 1:
                return RANK.SECOND;
            case 2:
                return RANK.THIRD;
            default:
                return RANK.OTHER;
        }
    }

    private Color GetPlayerColor(PlayerData playerData, bool isAi)
    {
        if (isAi)
        {
            // AI rows always use black as their congratulation color.
            return Color.black;
        }

        return playerData.Color;
    }

    private Material GetTextMaterial(int rank)
    {
        RANK rankEnum = GetRankEnum(rank);
        return m_rankTextMaterials[(int)rankEnum];
    }

    private PLAYER_TYPE GetPlayerType(int rank, int localHumanId, RcVehicle.ControlType controlType)
    {
        // Local humans get SINGLE when playing alone, otherwise a type chosen by LocalHumanId, and
        // any id above 2 counts as player 4.
        if (controlType == RcVehicle.ControlType.Human)
        {
            if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
            {
                return PLAYER_TYPE.SINGLE;
            }
            else if (localHumanId == 0)
            {
                return PLAYER_TYPE.PLAYER1;
            }
            else if (localHumanId == 1)
            {
                return PLAYER_TYPE.PLAYER2;
            }
            else if (localHumanId == 2)
            {
                return PLAYER_TYPE.PLAYER3;
            }
            else
            {
                return PLAYER_TYPE.PLAYER4;
            }
        }
        else
        {
            // Other karts alternate by rank: rank 1 (second place) gives (1+1)%2 = 0 and so
            // AI_EVEN, while rank 0 gives AI_ODD.
            if ((rank + 1) % 2 == 0)
            {
                return PLAYER_TYPE.AI_EVEN;
            }
            else
            {
                return PLAYER_TYPE.AI_ODD;
            }
        }
    }

    private void ActivateInputBarButton(InputBarButton button, bool state)
    {
        // The bar, taken to be the Next button's parent, is shown when either button is active,
        // and it is only toggled when its state changes.
        button.gameObject.SetActive(state);

        bool inputBarGoActive =
            m_nextButton.gameObject.activeSelf ||
            m_showGamerCardButton.gameObject.activeSelf;

        GameObject inputbareGO = m_nextButton.transform.parent.gameObject;

        if (inputbareGO.activeSelf != inputBarGoActive)
            inputbareGO.SetActive(inputBarGoActive);
    }

    /// <summary>
    /// The int casts index the serialized arrays in this order, so reordering or inserting values
    /// changes which entry each value maps to.
    /// </summary>
    private enum RANK
    {
        FIRST,
        SECOND,
        THIRD,
        OTHER
    }

    [Serializable]
    private class RankTextMaterials : EnumArray<RANK, Material> { }

    /// <summary>
    /// Same ordering rule as RANK: these values index the sprite arrays by cast.
    /// </summary>
    private enum PLAYER_TYPE
    {
        SINGLE,
        PLAYER1,
        PLAYER2,
        PLAYER3,
        PLAYER4,
        AI_EVEN,
        AI_ODD,
    }

    [Serializable]
    private class PlayerTypeSprites : EnumArray<PLAYER_TYPE, Sprite> { }

    private enum STATE
    {
        NONE,
        RACE,
        GRAND_PRIX
    }

    #endregion
}
