using Galnovo;
using UnityEngine;

/// <summary>
/// The game's persistent manager: the game mode of the loaded track, the race sounds, and the
/// start of a race or of the next championship race.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    [SerializeField]
    private SoundManager m_soundManager;

    public GameMode GameMode { get; set; }

    public SoundManager SoundManager
    {
        get { return m_soundManager; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (m_soundManager == null)
        {
            m_soundManager = GetComponentInChildren<SoundManager>();
        }
    }

    // The developer console's game commands live as long as the game.
    private void Start()
    {
        ConsoleCommands.RegisterCommands(true);
    }

    protected override void OnDestroy()
    {
        ConsoleCommands.RegisterCommands(false);
        base.OnDestroy();
    }

    /// <summary>
    /// Called before a level loads: the game mode of the old level and its items go with it.
    /// </summary>
    public void Reset()
    {
        if (GameMode != null)
        {
            GameMode.Dispose();
        }
        GameMode = null;
        Singleton<BonusMgr>.Instance.Reset();
        if (m_soundManager != null)
        {
            m_soundManager.StopMusic();
        }
    }

    /// <summary>
    /// Starts a single race or the first race of a championship on GameConfigurator.StartScene:
    /// the scores start again from zero.
    /// </summary>
    public static void StartFirstRace()
    {
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        configurator.RankingManager.Reset();
        configurator.PlayerDataList.Clear();
        // The race HUD page of the number of local players.
        if (configurator.NbLocalPlayers == 1)
        {
            HUDInGameHD.SoloHUDContainer.SelectHUD();
        }
        else if (configurator.NbLocalPlayers == 2)
        {
            HUDInGameHD.DuoHUDContainer.SelectHUD();
        }
        else
        {
            HUDInGameHD.MultiHUDContainer.SelectHUD();
        }
        if (configurator.GameModeType == E_GameModeType.CHAMPIONSHIP)
        {
            configurator.StartScene = configurator.ChampionShipData.Tracks[configurator.CurrentTrackIndex];
        }
        LoadingManager.LoadLevel(configurator.StartScene, true);
    }

    /// <summary>
    /// Loads the championship's next track; the championship scores are kept. After its last
    /// track, the championship ends on the podium.
    /// </summary>
    public static void StartNextChampionshipRace()
    {
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        if (configurator.CurrentTrackIndex == configurator.ChampionShipData.Tracks.Length - 1)
        {
            Instance.EnterPodium();
            return;
        }
        configurator.CurrentTrackIndex++;
        configurator.StartScene = configurator.ChampionShipData.Tracks[configurator.CurrentTrackIndex];
        LoadingManager.LoadLevel(configurator.StartScene, true);
    }

    /// <summary>
    /// The championship's first three on the track's podium spots, and its page; its Next button
    /// opens the pause page, which offers the next grand prix or the way out.
    /// </summary>
    private void EnterPodium()
    {
        GameMode.SetGameState(E_GameState.Podium);
        PodiumSpots podium = FindObjectOfType<PodiumSpots>();
        RankingManager ranking = Singleton<GameConfigurator>.Instance.RankingManager;
        for (int i = 0; podium != null && i < podium.Spots.Count && i < GameMode.Drivers.Count; i++)
        {
            Transform kart = GameMode.GetKart(ranking.GetChampionshipScoreData(i).DriverId).transform;
            kart.position = podium.Spots[i].transform.position;
            kart.rotation = podium.Spots[i].transform.rotation;
        }
        HUDInGameHD.GrandPrixCongrats.RegisterNextPressed(OnPodiumNextPressed, true);
        MenuManager.OrderNextMenu(PAGE.RACE_VICTORY_DETAILS);
    }

    private void OnPodiumNextPressed()
    {
        HUDInGameHD.GrandPrixCongrats.RegisterNextPressed(OnPodiumNextPressed, false);
        MenuManager.OrderNextMenu(PAGE.PAUSE);
    }
}
