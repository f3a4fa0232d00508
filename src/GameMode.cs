using System.Collections.Generic;
using Galnovo;
using UnityEngine;

/// <summary>
/// The rules of the loaded track: its drivers, their start positions, and the game states on the
/// same object, of which only the current one is enabled.
/// </summary>
public class GameMode : MonoBehaviour
{
    protected Dictionary<int, Driver> m_drivers = new Dictionary<int, Driver>();
    protected bool m_bReadyToStart;

    [SerializeField]
    private AudioSource m_mainMusic;

    private readonly Dictionary<int, Transform> m_startPositions = new Dictionary<int, Transform>();
    private E_GameState m_gameState;
    private global::GameState m_currentState;

    public Dictionary<int, Driver> Drivers
    {
        get { return m_drivers; }
    }

    public Dictionary<int, Transform> StartPositions
    {
        get { return m_startPositions; }
    }

    public AudioSource MainMusic
    {
        get { return m_mainMusic; }
    }

    public E_GameState GameState
    {
        get { return m_gameState; }
    }

    public virtual void Awake()
    {
        Singleton<GameManager>.Instance.GameMode = this;
        if (m_mainMusic == null)
        {
            m_mainMusic = gameObject.AddComponent<AudioSource>();
        }
    }

    // The states wait, disabled, until the drivers exist; then the track is presented.
    protected virtual void Start()
    {
        foreach (global::GameState state in gameObject.GetComponents<global::GameState>())
        {
            state.GameMode = this;
            state.enabled = false;
        }
        CreatePlayers();
        SetGameState(E_GameState.TrackPresentation);
    }

    public virtual void Dispose()
    {
        if (m_currentState != null)
        {
            m_currentState.Exit();
            m_currentState.enabled = false;
            m_currentState = null;
        }
    }

    public void SetGameState(E_GameState gameState)
    {
        if (m_currentState != null)
        {
            m_currentState.Exit();
            m_currentState.enabled = false;
        }
        m_gameState = gameState;
        m_currentState = GetStateComponent(gameState);
        if (m_currentState != null)
        {
            m_currentState.GameMode = this;
            m_currentState.enabled = true;
            m_currentState.Enter();
        }
    }

    protected virtual global::GameState GetStateComponent(E_GameState gameState)
    {
        switch (gameState)
        {
            case E_GameState.TrackPresentation:
                return GetComponent<TrackPresentationGameState>();
            case E_GameState.CarPresentation:
                return GetComponent<CarPresentationGameState>();
            case E_GameState.Start:
                return GetComponent<StartGameState>();
            case E_GameState.Race:
                return GetComponent<RaceGameState>();
            case E_GameState.End:
                return GetComponent<EndRaceGameState>();
            case E_GameState.Result:
                return GetComponent<ResultGameState>();
            default:
                return null;
        }
    }

    /// <summary>
    /// The driver of the local player with that index (0 for the first one), or null.
    /// </summary>
    public Driver GetLocalHumanDriver(int localIndex)
    {
        foreach (Driver driver in m_drivers.Values)
        {
            if (driver.IsHuman && driver.IsLocal && driver.LocalHumanId == localIndex)
            {
                return driver;
            }
        }
        return null;
    }

    /// <summary>
    /// The index of that driver among the drivers of this game (0 to 7), which the radar's and the
    /// minimap's slots follow; -1 for an unknown driver.
    /// </summary>
    public int GetLocalDriverIndexFromDriverId(int driverId)
    {
        int index = 0;
        foreach (int id in m_drivers.Keys)
        {
            if (id == driverId)
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    public Kart GetKart(int driverId)
    {
        Driver driver;
        return m_drivers.TryGetValue(driverId, out driver) ? driver.Kart : null;
    }

    public virtual void StartScene()
    {
    }

    /// <summary>
    /// One driver per local player, from the players' configurations.
    /// </summary>
    public virtual void CreatePlayers()
    {
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        for (int i = 0; i < configurator.NbLocalPlayers; i++)
        {
            PlayerConfig config = configurator.GetPlayerConfig(i);
            string custom = config.m_oKartCustom != null ? config.m_oKartCustom.name : "";
            string hat = config.m_oHat != null ? config.m_oHat.name : "";
            CreatePlayer(config.Character, config.Kart, custom, hat, 0, i, i, false, false, E_AILevel.AVERAGE);
        }
    }

    /// <summary>
    /// Makes a driver of the player object, then builds it as a local human (camera, input, HUD of
    /// its player index) or an AI (virtual controller); online, the other clients are told.
    /// </summary>
    public Driver CreatePlayer(ECharacter character, ECharacter kartCharacter, string custom, string hat, int nbStars, int driverId, int localHumanId, bool locked, bool isAi, E_AILevel aiLevel)
    {
        Driver driver = GkNetMgr.Instance.InstantiateDriver(driverId, Vector3.zero, Quaternion.identity);
        AddDriver(driver);

        PlayerHandle handle = isAi ? null : Singleton<GameConfigurator>.Instance.GetPlayerConfig(localHumanId).PlayerHandle;
        string pseudo = isAi ? character.ToString() : handle.Nickname;
        string onlineId = isAi ? "" : handle.GetOnlineId();
        GkNetMgr.Instance.BuildDriver((int)character, (int)kartCharacter, custom, hat, nbStars, driverId, localHumanId, locked, isAi, true, aiLevel, pseudo, Vector3.one, onlineId);
        PlayerData playerData = new PlayerData(driverId, character, kartCharacter, custom, hat, nbStars, pseudo, Color.white);
        playerData.PlayerOnlineId = onlineId;
        OnCreatePlayer(driver, playerData);
        return driver;
    }

    protected virtual void OnCreatePlayer(Driver driver, PlayerData playerData)
    {
    }

    public virtual void AddDriver(Driver driver)
    {
        m_drivers[driver.Id] = driver;
    }

    /// <summary>
    /// Karts go on without handicap or help: every driver races with its kart as it is.
    /// </summary>
    protected void ComputePlayerAdvantages()
    {
        foreach (Driver driver in m_drivers.Values)
        {
            driver.Kart.SetAutoPilot(driver.IsAi);
        }
    }
}
