/*
 * Fills a time-trial panel with the player's saved best time and medal, the four medal target
 * times and a world-record time. Init stores the grand prix and track ids and shows the panel only
 * for time trial. It then writes localized titles, the personal best and the medal rows. Medal
 * targets are looked up by the passed track name when the current page is track selection, and by
 * LoadingManager.LevelToLoad otherwise. The world-record label starts at a zero time; when Init
 * asks for it, an asynchronous leaderboard reply replaces it, and replies whose ids no longer
 * match the stored ones are ignored.
 */
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDTimeTrialMedalsHD : MonoBehaviour
{
    #region unity inspector fields
    [SerializeField] protected TextMeshProUGUI m_playerBestTimeTitle = null;
    [SerializeField] protected TextMeshProUGUI m_timeToBeatTitle = null;
    [SerializeField] protected TextMeshProUGUI m_worldRecordTimeTitle = null;
    [SerializeField] protected TextMeshProUGUI m_worldRecordTimeLabel = null;
    [SerializeField] protected RaceTime m_playerBestTime = null;
    [SerializeField] protected RaceMedalTimes m_medalTimes = null;
    #endregion

    protected int m_grandPrixId = 0;
    protected int m_trackId = 0;
    /// <summary>
    /// Read by MedalsToSet, so Init sets it before any medal row is filled.
    /// </summary>
    protected bool m_automaticallyGetOnlineWorldRecord = false;

    public void Init(int grandPrixId, int trackId, string trackName, bool isTimeTrial, bool getOnlineWorldRecord = false)
    {
        // The ids are stored before the medal code runs, because MedalsToSet sends them with the
        // leaderboard request and GetWorldRecordCallback compares replies against them.
        m_grandPrixId = grandPrixId;
        m_trackId = trackId;
        m_automaticallyGetOnlineWorldRecord = getOnlineWorldRecord;

        // When this is not a time trial the object is deactivated and the rest of Init is skipped,
        // so the labels keep whatever text they had.
        gameObject.SetActive(isTimeTrial);

        if (isTimeTrial)
        {
            m_playerBestTimeTitle.text = Localization.instance.Get("TIME_TRIAL_PERSONAL_BEST");
            m_worldRecordTimeTitle.text = Localization.instance.Get("TIME_TRIAL_WORLD_RECORD");
            m_timeToBeatTitle.text = Localization.instance.Get("TIME_TRIAL_TIME_TO_BEAT");
            SetPlayerBestTime(trackName);
            // From the track selection menu the track name passed in picks the config; elsewhere
            // the level the loading manager is set to load picks it.
            if (MenuManager.CurrentPage == PAGE.TRACKSELECTION_MENU)
            {
                SetMedalTimesFromMenu(trackName);
            }
            else
            {
                SetMedalTimes();
            }
        }
    }

    /// <summary>
    /// Writes the text as given, with no formatting; a matching leaderboard reply that arrives
    /// later overwrites it.
    /// </summary>
    public void SetWorldRecord(string worldRecord)
    {
        m_worldRecordTimeLabel.text = worldRecord;
    }

    #region private methods

    protected void SetPlayerBestTime(string trackName)
    {
        // Starts empty and is passed by ref, so if the save manager does not write it the label is
        // cleared.
        string timeString = "";
        Singleton<GameSaveManager>.Instance.GetTimeTrialRecord(trackName, ref timeString);
        m_playerBestTime.timeLabel.text = timeString;

        E_TimeTrialMedal medal = Singleton<GameSaveManager>.Instance.GetMedal(trackName, true);
        // The medal enum value is cast to an index into MedalIcons; when that slot has no sprite
        // the image is hidden and the method returns.
        m_playerBestTime.medal.sprite = UISprites.MedalIcons[(int)medal];
        if (m_playerBestTime.medal.sprite == null)
        {
            m_playerBestTime.medal.enabled = false;
            return;
        }
        // If the medal is None but its sprite is not null, enabled is left as it was.
        if (medal > E_TimeTrialMedal.None)
        {
            m_playerBestTime.medal.enabled = true;
        }
    }

    protected void SetMedalTimes()
    {
        TimeTrialConfig ttConfig = TimeTrialConfigsContainer.GetTimeToBeatFromTrack(LoadingManager.LevelToLoad);
        MedalsToSet(ttConfig);
    }

    protected void SetMedalTimesFromMenu(string trackName)
    {
        TimeTrialConfig ttConfig = TimeTrialConfigsContainer.GetTimeToBeatFromTrack(trackName);
        MedalsToSet(ttConfig);
    }

    protected void MedalsToSet(TimeTrialConfig timeTrialConfig)
    {
        // Reset on every call so a record shown for an earlier track does not remain while the
        // online request, if any, is pending.
        m_worldRecordTimeLabel.text = System.TimeSpan.FromMilliseconds(0).FormatRaceTime();
        if (m_automaticallyGetOnlineWorldRecord)
        {
            GkLeaderboardManager.GetWorldRecord(m_grandPrixId, m_trackId, GetWorldRecordCallback);
        }
        // Config values are milliseconds; for example 83500 becomes a TimeSpan of 1 min 23.5 s
        // before race-time formatting.
        m_medalTimes[E_TimeTrialMedal.Platinium].timeLabel.text = System.TimeSpan.FromMilliseconds(timeTrialConfig.Platinium).FormatRaceTime();
        m_medalTimes[E_TimeTrialMedal.Gold].timeLabel.text = System.TimeSpan.FromMilliseconds(timeTrialConfig.Gold).FormatRaceTime();
        m_medalTimes[E_TimeTrialMedal.Silver].timeLabel.text = System.TimeSpan.FromMilliseconds(timeTrialConfig.Silver).FormatRaceTime();
        m_medalTimes[E_TimeTrialMedal.Bronze].timeLabel.text = System.TimeSpan.FromMilliseconds(timeTrialConfig.Bronze).FormatRaceTime();
        // Each row's icon uses its own medal value as the MedalIcons index, the same mapping
        // SetPlayerBestTime uses for the earned medal.
        m_medalTimes[E_TimeTrialMedal.Platinium].medal.sprite = UISprites.MedalIcons[(int)E_TimeTrialMedal.Platinium];
        m_medalTimes[E_TimeTrialMedal.Gold].medal.sprite = UISprites.MedalIcons[(int)E_TimeTrialMedal.Gold];
        m_medalTimes[E_TimeTrialMedal.Silver].medal.sprite = UISprites.MedalIcons[(int)E_TimeTrialMedal.Silver];
        m_medalTimes[E_TimeTrialMedal.Bronze].medal.sprite = UISprites.MedalIcons[(int)E_TimeTrialMedal.Bronze];
    }

    protected void GetWorldRecordCallback(int grandPrixId, int trackId, System.TimeSpan time, bool isSuccess)
    {
        // Drops replies for another grand prix or track, for example when Init was called again
        // for a new track before the earlier request answered.
        if (m_grandPrixId != grandPrixId ||
            m_trackId != trackId)
        {
            return;
        }

        m_worldRecordTimeLabel.text = time.FormatRaceTime();
    }
    #endregion

    #region ser class

    /// <summary>
    /// One displayed row: a medal image and its time label. RaceMedalTimes holds one such row per
    /// E_TimeTrialMedal value.
    /// </summary>
    [System.Serializable]
        protected class RaceTime
        {
            public Image medal;
            public TextMeshProUGUI timeLabel;
        }

        [System.Serializable]
        protected class RaceMedalTimes : EnumArray<E_TimeTrialMedal, RaceTime>
        {
        }

        #endregion
}
