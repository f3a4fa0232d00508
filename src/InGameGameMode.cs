using System;
using Galnovo;
using UnityEngine;

/// <summary>
/// A race on a track: local AIs fill the grid up to eight drivers, the karts are put on their start
/// slots, and each driver is scored when its race ends.
/// </summary>
public class InGameGameMode : GameMode
{
    public const int MaxDrivers = 8;

    protected ChanceDispatcher _chanceDispatcher = new ChanceDispatcher();
    protected RacingAIManager _aiManager = new RacingAIManager();

    public RacingAIManager AIManager
    {
        get { return _aiManager; }
    }

    public EVehiclePlacementState VehiclesPlacementState { get; private set; } = EVehiclePlacementState.Moving;

    public virtual int NbLocalAisToCreate
    {
        get { return MaxDrivers - Singleton<GameConfigurator>.Instance.NbLocalPlayers; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void Dispose()
    {
        foreach (Driver driver in m_drivers.Values)
        {
            if (driver != null && driver.Kart != null)
            {
                driver.Kart.OnRaceEnded -= OnVehicleRaceEnded;
                driver.Kart.OnRaceEnded -= OnLocalHumanDriverRaceEnded;
            }
        }
        base.Dispose();
    }

    private void OnDestroy()
    {
        Dispose();
    }

    public override void CreatePlayers()
    {
        base.CreatePlayers();
        for (int i = 0; i < NbLocalAisToCreate; i++)
        {
            CreateLocalAiDriver();
        }
    }

    /// <summary>
    /// An AI on the next free driver id, its character taken in turn, at the level of the difficulty.
    /// </summary>
    public void CreateLocalAiDriver()
    {
        int driverId = 0;
        while (m_drivers.ContainsKey(driverId))
        {
            driverId++;
        }
        int nbCharacters = Enum.GetValues(typeof(ECharacter)).Length - 1;
        ECharacter character = (ECharacter)(driverId % nbCharacters);
        CreatePlayer(character, character, "", "", 0, driverId, -1, true, true, AiLevelOf(Singleton<GameConfigurator>.Instance.Difficulty));
    }

    private static E_AILevel AiLevelOf(Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Difficulty.EASY:
                return E_AILevel.BAD;
            case Difficulty.HARD:
                return E_AILevel.GOOD;
            default:
                return E_AILevel.AVERAGE;
        }
    }

    protected override void OnCreatePlayer(Driver driver, PlayerData playerData)
    {
        base.OnCreatePlayer(driver, playerData);
        Singleton<GameConfigurator>.Instance.RankingManager.AddDriver(driver.Id, driver.IsAi);
        if (driver.IsAi)
        {
            driver.GetComponent<RcVirtualController>().AIIndex = _aiManager.AddAI(driver.AiLevel);
        }
        _chanceDispatcher.DispatchCreatePlayer(playerData);
    }

    protected void AddPlayerData(PlayerData playerData)
    {
        Singleton<GameConfigurator>.Instance.PlayerDataList[playerData.DriverId] = playerData;
    }

    /// <summary>
    /// Offline, the drivers are put on the grid at once; each kart's end of race is listened to.
    /// </summary>
    public override void StartScene()
    {
        Singleton<BonusMgr>.Instance.StartScene();
        Singleton<GameConfigurator>.Instance.RankingManager.StartRace();
        ChooseVehiclesRankForStartLine();
        ComputeVehiclesPositionsOnStartLineBasedOnRank();
        foreach (Driver driver in m_drivers.Values)
        {
            Transform slot;
            if (StartPositions.TryGetValue(driver.Id, out slot))
            {
                RcKinematicPhysic physic = driver.Kart.GetVehiclePhysic() as RcKinematicPhysic;
                if (physic != null)
                {
                    physic.Teleport(slot.position, slot.rotation);
                }
            }
            driver.Kart.OnRaceEnded -= OnVehicleRaceEnded;
            driver.Kart.OnRaceEnded -= OnLocalHumanDriverRaceEnded;
            if (driver.IsHuman && driver.IsLocal)
            {
                driver.Kart.OnRaceEnded += OnLocalHumanDriverRaceEnded;
            }
            else
            {
                driver.Kart.OnRaceEnded += OnVehicleRaceEnded;
            }
        }
        VehiclesPlacementState = EVehiclePlacementState.ReadyToStart;
        m_bReadyToStart = true;
    }

    /// <summary>
    /// The grid in driver order.
    /// </summary>
    public virtual void ChooseVehiclesRankForStartLine()
    {
        int rank = 0;
        foreach (Driver driver in m_drivers.Values)
        {
            SetInitialPlayerRank(driver.Id, rank++);
        }
        ComputePlayersRank(false, false);
    }

    /// <summary>
    /// Rank r starts on the r-th child of the "Start" object.
    /// </summary>
    public virtual void ComputeVehiclesPositionsOnStartLineBasedOnRank()
    {
        GameObject startLine = GameObject.Find("Start");
        foreach (Driver driver in m_drivers.Values)
        {
            StartPositions[driver.Id] = startLine.transform.GetChild(Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(driver.Id).Rank);
        }
    }

    /// <summary>
    /// Before the countdown: karts enabled but held, portals on.
    /// </summary>
    public void SetupDriversAndPortalsForRaceStart()
    {
        foreach (Driver driver in m_drivers.Values)
        {
            driver.Kart.Enable(true);
            driver.Kart.SetLocked(true);
        }
        foreach (RcPortalTrigger portalTrigger in FindObjectsOfType<RcPortalTrigger>())
        {
            portalTrigger.enabled = true;
        }
    }

    public void SetLocalPlayersReadyToRace()
    {
        VehiclesPlacementState = EVehiclePlacementState.ReadyToStart;
    }

    public void SetInitialPlayerRank(int driverId, int rank)
    {
        Singleton<GameConfigurator>.Instance.RankingManager.SetRank(driverId, rank);
    }

    public void SetDriverScore(int vehicleId, int score)
    {
        Singleton<GameConfigurator>.Instance.RankingManager.SetRaceScore(vehicleId, score);
    }

    public void ComputePlayersRank(bool useSoftScores, bool compareScoreAndNotPosition)
    {
        Singleton<GameConfigurator>.Instance.RankingManager.ComputeRanks(useSoftScores, compareScoreAndNotPosition);
    }

    /// <summary>
    /// A finished driver scores the points of its place.
    /// </summary>
    protected void OnVehicleRaceEnded(RcVehicle vehicle)
    {
        SetDriverScore(vehicle.GetVehicleId(), Singleton<GameConfigurator>.Instance.GameSettings.ChampionShipScores[vehicle.RaceStats.GetRank()]);
    }

    protected virtual void OnLocalHumanDriverRaceEnded(RcVehicle pVehicle)
    {
        OnVehicleRaceEnded(pVehicle);
    }

    /// <summary>
    /// Drivers still racing when the results come are scored by the mode.
    /// </summary>
    public virtual void UpdateScores()
    {
    }

    /// <summary>
    /// The results order: by points, and in a championship by total too.
    /// </summary>
    public virtual void FillResults()
    {
        ComputePlayersRank(this is ChampionShipGameMode, true);
    }

    public void OnPlayerDisconnected(Kart kart)
    {
        Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(kart.DriverId).IsAI = true;
    }

    /// <summary>
    /// The finished kart drives on by itself.
    /// </summary>
    protected void PlayFinishAnimsAndSounds(RcVehicle vehicle)
    {
        vehicle.SetAutoPilot(true);
    }

    protected void PlayEndOfRaceSound(bool win)
    {
        Singleton<GameManager>.Instance.SoundManager.PlaySound(win ? ERaceSounds.Win : ERaceSounds.Lose);
    }
}
