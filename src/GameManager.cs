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

    /// <summary>
    /// Called before a level loads: the game mode of the old level goes with it.
    /// </summary>
    public void Reset()
    {
        if (GameMode != null)
        {
            GameMode.Dispose();
        }
        GameMode = null;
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
        if (configurator.GameModeType == E_GameModeType.CHAMPIONSHIP)
        {
            configurator.StartScene = configurator.ChampionShipData.Tracks[configurator.CurrentTrackIndex];
        }
        LoadingManager.LoadLevel(configurator.StartScene, true);
    }

    /// <summary>
    /// Loads the championship's next track; the championship scores are kept.
    /// </summary>
    public static void StartNextChampionshipRace()
    {
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        configurator.CurrentTrackIndex++;
        configurator.StartScene = configurator.ChampionShipData.Tracks[configurator.CurrentTrackIndex];
        LoadingManager.LoadLevel(configurator.StartScene, true);
    }
}
