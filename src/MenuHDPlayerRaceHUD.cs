/*
 * Drives one player's in-race HUD page: it finds its HUD widgets under itself once, then shows,
 * hides and starts them as the race moves through its phases. Driver has to be set before Enter
 * and StartRace, because the bonus colors, radar, countdown, position and lap counter all read it.
 * StartRace picks which widgets appear from the game mode. EnterFinishRace swaps the race widgets
 * for the lap counter showing the final rank. While connected online, Enter also starts the
 * network timer and listens for room players leaving, which shows a timed notification; Exit
 * removes that listener.
 */
using System.Collections;
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuHDPlayerRaceHUD : AbstractMenuHD
{
    #region Events



    #endregion

    #region Delegates


    #endregion

    #region Public

    /// <summary>
    /// Read by Enter, StartRace, ShowEndTutorialHUD and EnterFinishRace, so it has to be assigned
    /// before any of them runs.
    /// </summary>
    public Driver Driver { get; set; }

    /// <summary>
    /// Exposed as HUDFinish because the lap counter is also the panel EnterFinishRace fills with
    /// the final rank.
    /// </summary>
    public HUDLapCounterHD HUDFinish => m_hudLapCounter;
    public HUDCountdownHD Countdown => m_hudCountdown;
    public HUDFadeHD HUDFade    => m_hudFade;
    public HUDBonusHD Bonus     => m_hudBonus;
    public HUDNapAttackFadeHD NapAttack => m_napAttack;
    public HUDRadarHD Radar     => m_hudRadar;
    public HUDPositionHD Position => m_hudPosition;
    /// <summary>
    /// Set in EnterFinishRace; nothing in this class clears it again.
    /// </summary>
    public bool FinishLineCrossed => m_bFinishLineCrossed;

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        m_hudCountdown = null;
        m_hudBonus = null;
        m_hudPosition = null;
        m_hudFade = null;
        m_hudLapCounter = null;
        m_hudRadar = null;

        // Inactive parts are found too: the container has hidden its page before this runs, and
        // parts such as the lap counter start hidden.
        m_hudCountdown = GetComponentInChildren<HUDCountdownHD>(true);
        m_hudBonus = GetComponentInChildren<HUDBonusHD>(true);
        m_hudPosition = GetComponentInChildren<HUDPositionHD>(true);
        m_hudLapCounter = GetComponentInChildren<HUDLapCounterHD>(true);
        m_hudRadar = GetComponentInChildren<HUDRadarHD>(true);
        m_hudFade = GetComponentInChildren<HUDFadeHD>(true);
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        HUDFinish.Enter();
        m_hudRadar.Enter();
        m_playersNames.Init(PlayerId);
        m_hudPosition.Enter();
        // The network timer is always stopped first and only restarted when connected, so an
        // offline race does not keep a countdown left from an earlier online session.
        m_timerDisplay.StopNetworkDisplay();

        m_hudBonus.InitColor(Driver);

        if (GkNetMgr.Instance.IsConnected)
        {
            m_timerDisplay.StartNetworkDisplay();

            // The true flag subscribes; Exit passes false with the same handler to unsubscribe, so
            // the two calls must stay paired.
            GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayerLeft, true);
        }
    }

    public override void Exit()
    {
        base.Exit();

        GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayerLeft , false);

        m_hudRadar.Exit();
        m_hudPosition.Exit();
        m_timerDisplay.StopNetworkDisplay();
    }

    public void EnterTrackPresentation()
    {

    }

    public void OnRoomPlayerLeft(int disconnectedDriverId, bool enteredRoom)
    {
        // The same callback reports arrivals as well; those are logged and dropped, and only
        // departures produce the notification.
        if (enteredRoom)
        {
            Log.Error("A new player entered the room during a race. This shouldn't be possible. Ignoring.", null);
            return;
        }

        m_rootMessageInfo.SetActive(true);
        // PlayerDataList is indexed directly by the departing driver's id, so that id must still
        // be a valid index here; for example, id 3 shows the fourth entry's pseudonym followed by
        // the localized left-room text.
        m_messageInfoText.text = Singleton<GameConfigurator>.Instance.PlayerDataList[disconnectedDriverId].Pseudo + " " + Localization.instance.Get("NOTIF_ONLINE_PLAYER_LEFT");
        // Started by name; each departure starts its own fade, and each fade hides the shared
        // message root when it ends.
        StartCoroutine("FadeOutNotification");
    }

    private void OnDisable()
    {
        // Deactivating the GameObject mid-fade stops its coroutines, so hiding the message here
        // keeps it from still being visible when the HUD is shown again.
        m_rootMessageInfo.SetActive(false);
    }

    public IEnumerator FadeOutNotification()
    {
        // The message stays fully visible for m_durationNotification seconds (3 by default) before
        // the exit animation is triggered.
        yield return new WaitForSeconds(m_durationNotification);
        
        Animator animator = m_rootMessageInfo.GetComponent<Animator>();
        animator.SetTrigger("MessageInfo_out");

        // Waits for the length of the first clip playing on animator layer 0 plus half a second,
        // so a 1 s clip gives a 1.5 s wait, then hides the root.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length + 0.5f);
        m_rootMessageInfo.SetActive(false);
    }

    public void EnterFinishRace()
    {
        m_bFinishLineCrossed = true;
        m_hudPosition.EndRace();
        // Radar and bonus are hidden before the lap counter is filled with the kart's final rank
        // and shown.
        HideRaceHud();
        m_hudLapCounter.FillRank(Driver.Kart.RaceStats.GetRank());
        m_hudLapCounter.Show();
    }

    public void ExitFinishRace()
    {
        // Only the lap counter is hidden; the radar and bonus stay as EnterFinishRace left them.
        m_hudLapCounter.gameObject.SetActive(false);
    }

    public void StartRace()
    {
        // Radar and bonus appear only outside time trial and tutorial.
        bool isDisplayed = Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TIME_TRIAL && Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TUTORIAL;

        if (isDisplayed)
        {
            m_hudRadar.StartRace(Driver);
        }

        // The countdown is always started, but in tutorial its object is not activated further
        // down.
        m_hudCountdown.StartRace(Driver);

        // Tutorial skips the position and lap counter; ShowEndTutorialHUD turns them on once the
        // tutorial reaches its end state.
        if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TUTORIAL)
        {
            m_hudPosition.Driver = Driver;
            m_hudPosition.StartRace();
            m_hudLapCounter.Driver = Driver;
            m_hudPosition.gameObject.SetActive(true);
            m_hudLapCounter.gameObject.SetActive(true);
        }

        m_hudBonus.gameObject.SetActive(isDisplayed);
        // Slots are reset even when the bonus panel stays hidden.
        m_hudBonus.ResetSlots();

        m_hudRadar.gameObject.SetActive(isDisplayed);

        if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TUTORIAL)
        {
            m_hudCountdown.gameObject.SetActive(true);
        }
    }

    public void ShowEndTutorialHUD()
    {
        // The || short-circuits, so the cast to TutorialGameMode only happens when the mode is
        // tutorial.
        if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TUTORIAL ||
            ((TutorialGameMode)Singleton<GameManager>.Instance.GameMode).TutorialState != ETutorialState.End)
            return;

        m_hudRadar.StartRace(Driver);
        m_hudRadar.gameObject.SetActive(true);
        m_hudPosition.gameObject.SetActive(true);
        m_hudLapCounter.gameObject.SetActive(true);
    }

    public void EndRace()
    {
        m_hudRadar.EndRace();
        m_hudRadar.gameObject.SetActive(false);
    }

    public void ShowFailedChallenge()
    {
        m_hudPosition.gameObject.SetActive(false);
        m_hudBonus.gameObject.SetActive(false);
        m_hudRadar.gameObject.SetActive(false);
    }

    public void HideRaceHud()
    {
        m_hudRadar.gameObject.SetActive(false);
        m_hudBonus.gameObject.SetActive(false);
    }

    public void SplitscreenEndRaceTimer(float seconds)
    {
        // Passes a time in seconds to the same display that shows the network countdown.
        m_timerDisplay.UpdateCustomTimer(seconds);
    }

    #endregion

    #region Private & Protected

    protected override bool RegisterNetworkEvents => false;

    [SerializeField]
    private float m_durationNotification = 3f;

    /// <summary>
    /// Sets the layer on root and then, recursively, on every descendant, depth first.
    /// </summary>
    private void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root )
        {
            MoveToLayer(child, layer);
        }
    }

    private void OnDestroy()
    {
    }
    
    #region Components
    
    [SerializeField]
    private PlayersNames        m_playersNames;
    [SerializeField]
    private TimerDisplay        m_timerDisplay;

    private HUDCountdownHD      m_hudCountdown;
    private HUDBonusHD          m_hudBonus;
    private HUDPositionHD       m_hudPosition;
    private HUDLapCounterHD     m_hudLapCounter;
    private HUDFadeHD           m_hudFade;
    private bool                m_bFinishLineCrossed;
    private HUDRadarHD          m_hudRadar;
    
    #endregion
    
    #region Notification

    [SerializeField]
    private GameObject        m_rootMessageInfo = default;
    [SerializeField]
    private TextMeshProUGUI   m_messageInfoText = default;

    #endregion

    #region NapAttack

    [SerializeField]
    private HUDNapAttackFadeHD    m_napAttack = default;

    #endregion

    #endregion
}
