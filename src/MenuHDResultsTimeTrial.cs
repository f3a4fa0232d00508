/*
 * Shows the time trial result page for local player 0: the three lap times, total time, medal
 * beaten and a new record banner, plus the medal panel for the current track. Init stores this
 * page in the static HUDInGameHD.TimeTrialResults slot so SetNewRecord can be called on it before
 * Enter. Enter shows the banner from that flag and then clears it for the next race. Submitting
 * always moves on to the rewards page.
 */
using System;
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuHDResultsTimeTrial : AbstractMenuHD
{

    #region Top Part
    [Header("Top part")]
    [SerializeField]
    private CommonMenuHeaderInfos m_trackTitle = default;

    [SerializeField]
    private TextMeshProUGUI m_finishedTitle = default;
    #endregion

    #region Middle Part
    [Header("Middle part")]
    [SerializeField]
    private TextMeshProUGUI m_lapTimeTitle = default;

    [SerializeField]
    private TextMeshProUGUI[] m_lapTimesLabels = new TextMeshProUGUI[3];

    [SerializeField]
    private Image m_playerMedalImage = default;
    
    [SerializeField]
    private TextMeshProUGUI m_playerNameLabel = default;

    [SerializeField]
    private TextMeshProUGUI m_playerTimeLabel = default;

    [SerializeField]
    private GameObject m_newHighscoreContainer = default;

    [SerializeField]
    private TextMeshProUGUI m_newHighscoreLabel = default;

    [SerializeField]
    private TextMeshProUGUI m_cheaterText = default;

    [SerializeField]
    private Image m_sameLapTimeImage = default;
    #endregion

    #region Right Part
    [Header("Right part")]
    [SerializeField]
    [Tooltip("Right part with player best time and time to beat.")]
    private HUDTimeTrialMedalsHD    m_timeTrialMedals = default;
    #endregion

    /// <summary>
    /// Set by SetNewRecord, then read and cleared by Enter.
    /// </summary>
    bool newRecord;

    

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        HUDInGameHD.TimeTrialResults = this;
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        // Read before the reset below, so a record set after Enter only appears on the next entry.
        m_newHighscoreContainer.SetActive(newRecord);
        m_newHighscoreLabel.text = Localization.instance.Get("HUD_FINISHTIMETRIAL_RECORD");

        // Newrecord reset
        newRecord = false;

        // Title
        m_trackTitle.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);
        m_trackTitle.SetTitleText(GetTrackTitleText());
        m_finishedTitle.text = Localization.instance.Get("HUD_FINISHRACE_FINISH");

        // Medail Requests
        int cupIndex = Singleton<GameConfigurator>.Instance.ChampionShipData.Index;
        int trackIndex = Singleton<GameConfigurator>.Instance.CurrentTrackIndex;
        string scene = Singleton<GameConfigurator>.Instance.StartScene;

        m_timeTrialMedals.Init(cupIndex, trackIndex, scene, true, true);

        InitMidPart();
    }


    public override void OnSubmitAction()
    {
        AskNextMenu(PAGE.REWARDS, this);
    }

    public void SetNewRecord()
    {
        newRecord = true;
    }

    private void InitMidPart()
    {
        // Initialize middle part
        RcVehicleRaceStats playerRaceStats = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(0).Kart.RaceStats;

        m_lapTimeTitle.text = Localization.instance.Get("TIME_TRIAL_LAP_TIMES");

        for (int i = 0; i < m_lapTimesLabels.Length; ++i)
        {
            // Lap times are in milliseconds and go through TimeSpan for display; for example,
            // 83500 ms is 1 min 23.5 s before formatting.
            m_lapTimesLabels[i].text = TimeSpan.FromMilliseconds(playerRaceStats.GetLapTime(i)).FormatRaceTime();
        }

        m_playerNameLabel.text = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0).PlayerHandle.Nickname;
        m_playerTimeLabel.text = TimeSpan.FromMilliseconds(playerRaceStats.GetRaceTime()).FormatRaceTime();

        E_TimeTrialMedal bestMedal = E_TimeTrialMedal.None;
        float currMedalTime;
        // Starts at None, so a run that beats no medal keeps None; the time returned through the
        // out parameter is not used here.
        TimeTrialGameMode.GetMedalBeaten(ref bestMedal, 0, out currMedalTime);

        m_playerMedalImage.sprite = UISprites.MedalIcons[(int)bestMedal];
        // The image is hidden whenever the chosen icon is null.
        m_playerMedalImage.enabled = m_playerMedalImage.sprite != null;

        // Shown when the whole race took less than 40 seconds.
        m_cheaterText?.gameObject.SetActive(TimeSpan.FromMilliseconds(playerRaceStats.GetRaceTime()).TotalSeconds < 40.0);
        // Compares the formatted strings, so laps that are equal at display precision count as the
        // same.
        m_sameLapTimeImage?.gameObject.SetActive(m_lapTimesLabels[0].text == m_lapTimesLabels[1].text && m_lapTimesLabels[1].text == m_lapTimesLabels[2].text);
    }

    private string GetTrackTitleText()
    {
        Localization loc = Localization.instance;
        string titlePattern = loc.Get("HUD_DYN_SINGLE_RACE_RESULTS");

        string gmText = loc.Get("MENU_TIME_TRIAL");

        return string.Format(titlePattern, gmText);
    }
}
