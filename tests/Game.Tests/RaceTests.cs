/*
 * Runs races through their game states, builds the start grid, scores finished and unfinished
 * drivers, and moves a championship on to its next race, all on a track made of bare objects by
 * BuildTrack. BuildTrack creates the managers and game data, the HUD pages for the number of local
 * players, a two-point ideal line, a Start with eight slots, an RcRace, and the game mode with its
 * six state components on one object. EndRace finishes a kart by crossing the start line once per
 * lap, and Press sends a button to Rewired player 0 and runs one frame. ProgressTests' reward
 * helpers build the championship rewards of the podium test, and the last test starts from the
 * game's own first scene instead.
 */
using System.Collections.Generic;
using System.Reflection;
using Galnovo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests : EngineTest
{
    private static void SetPlacement(HumanPlayersPlacement placement)
    {
        // Writes the preference's private m_value so the grid reads the placement without going
        // through the options menu.
        Set(GamePreferences.PlayersPlacementOnStartLine, "m_value", placement);
    }

    // The start's persistent managers, the HUD, and a track: "Start" with its eight slots, "Race", and
    // the game mode with its states.
    internal static T BuildTrack<T>(int nbLocalPlayers = 1, params MenuHDContainer[] pages) where T : GameMode
    {
        Program.CreateManagers();
        LoadGameData();
        // Set before the mode starts, since the number of drivers, the HUD chosen below and the
        // race HUD page depend on it.
        Singleton<GameConfigurator>.Instance.NbLocalPlayers = nbLocalPlayers;

        // The HUD and the pages of a race; the HUD of the players is chosen as StartFirstRace does.
        new GameObject("HUD").AddComponent<HUDInGameHD>();
        HudTests.Sprites();
        // MAIN_MENU is an empty page, present only so the menus have a main page alongside the
        // track presentation and race HUD pages.
        List<MenuHDContainer> allPages = new List<MenuHDContainer> { HudTests.Page<EmptyMenuHDContainer>(PAGE.MAIN_MENU), HudTests.TrackPresentationPage(), HudTests.RaceHudPage(nbLocalPlayers) };
        allPages.AddRange(pages);
        MenuTests.BuildMenus(allPages.ToArray());
        (nbLocalPlayers == 1 ? HUDInGameHD.SoloHUDContainer : HUDInGameHD.DuoHUDContainer).SelectHUD();
        // The track's ideal line, which the minimap follows.
        GameObject path = new GameObject("Path");
        // The ideal line is the Path object under an object holding RcMultiPath.
        path.transform.SetParent(new GameObject("IdealPath").AddComponent<RcMultiPath>().transform);
        for (int i = 0; i < 2; i++)
        {
            new GameObject("Point").transform.SetParent(path.transform);
            // Two points at z = 0 and z = 100, one straight line of 100 m.
            path.transform.GetChild(i).position = new Vector3(0f, 0f, 100f * i);
        }
        // Added once both points are children of the path.
        path.AddComponent<RcFastPathComp>();

        GameObject start = new GameObject("Start");
        for (int i = 0; i < 8; i++)
        {
            new GameObject("Slot" + i).transform.SetParent(start.transform);
            // Slot i sits at x = i; its sibling index under Start is the slot number Slot returns.
            start.transform.GetChild(i).position = new Vector3(i, 0f, 0f);
        }
        new GameObject("Race").AddComponent<RcRace>();

        GameObject modeObject = new GameObject("GameMode");
        // The mode and its six states share one object, which the race test reads them from with
        // GetComponent.
        T mode = modeObject.AddComponent<T>();
        modeObject.AddComponent<TrackPresentationGameState>();
        modeObject.AddComponent<CarPresentationGameState>();
        modeObject.AddComponent<StartGameState>();
        modeObject.AddComponent<RaceGameState>();
        modeObject.AddComponent<EndRaceGameState>();
        modeObject.AddComponent<ResultGameState>();
        return mode;
    }

    private static void EndRace(RcRace race, RcVehicle vehicle)
    {
        // One crossing per lap: with NbLaps = 3 the kart crosses three times, and the race test
        // expects it finished after that.
        for (int lap = 0; lap < race.NbLaps; lap++)
        {
            race.CrossStartLine(vehicle);
        }
    }

    internal static void Press(string button = "Submit")
    {
        Rewired.ReInput.players.GetPlayer(0).SetButtonDown(button);
        // One frame, so the button is read and the state change it causes is done when Press
        // returns.
        Engine.Frame();
    }

    // A championship of four tracks, on the race of that index, as the track selection sets it.
    internal static GameConfigurator Championship(int currentTrack)
    {
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        configurator.GameModeType = E_GameModeType.CHAMPIONSHIP;
        configurator.ChampionShipData = new GameObject("Championship").AddComponent<ChampionShipData>();
        configurator.ChampionShipData.Tracks = new[] { "Track1", "Track2", "Track3", "Track4" };
        configurator.ChampionShipData.TracksName = configurator.ChampionShipData.Tracks;
        configurator.CurrentTrackIndex = currentTrack;
        return configurator;
    }

    private static int Slot(GameMode mode, Driver driver)
    {
        // StartPositions is indexed by driver id; the sibling index gives the slot, from 0 to 7.
        return mode.StartPositions[driver.Id].GetSiblingIndex();
    }

    [Fact]
    public void ARaceGoesFromTrackPresentationToResultsWhenEveryKartHasFinished()
    {
        SetPlacement(HumanPlayersPlacement.BACK);
        SingleRaceGameMode mode = BuildTrack<SingleRaceGameMode>();
        RcRace race = GameObject.Find("Race").GetComponent<RcRace>();

        Engine.RunFrames(2);
        Assert.Equal(E_GameState.TrackPresentation, mode.GameState);
        // Eight drivers, one per slot of Start.
        Assert.Equal(8, mode.Drivers.Count);
        // The start button is private to the page, so it is read through reflection.
        GameObject startButton = (GameObject)typeof(MenuHDTrackPresentation).GetField("m_startRaceButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(HUDInGameHD.TrackPresentation);
        // Submit is pressed only once the button shows.
        Assert.True(Engine.RunUntil(() => startButton.activeSelf, 10));

        // The player presses submit on the page.
        Press();
        Assert.Equal(E_GameState.CarPresentation, mode.GameState);
        // No clip plays here: each number's animation ends on the frame it shows.
        HashSet<HUDCountdownNumber> ended = new HashSet<HUDCountdownNumber>();
        // Calls OnFinishAnimation once for each countdown number as it appears, until the race
        // state begins or 600 is reached.
        Assert.True(Engine.RunUntil(() =>
        {
            foreach (HUDCountdownNumber number in Object.FindObjectsOfType<HUDCountdownNumber>())
            {
                if (ended.Add(number))
                {
                    number.OnFinishAnimation();
                }
            }
            return mode.GameState == E_GameState.Race;
        }, 600));
        Assert.False(mode.GetLocalHumanDriver(0).Kart.IsLocked);
        Assert.False(mode.GetComponent<StartGameState>().enabled);
        Assert.True(mode.GetComponent<RaceGameState>().enabled);

        // Lap 1 is announced at the start, and the radar shows a kart placed 10 m behind the player.
        Driver human = mode.GetLocalHumanDriver(0);
        Assert.EndsWith(": 1 / " + race.NbLaps, HudTests.Get<TMPro.TextMeshProUGUI>(human.Hud.Position, "m_labelLap").text);
        // Any driver other than the human; the radar below must show it once it is placed behind.
        Driver behind = mode.Drivers[0] == human ? mode.Drivers[1] : mode.Drivers[0];
        ((RcKinematicPhysic)behind.Kart.GetVehiclePhysic()).Teleport(human.transform.position - new Vector3(0f, 0f, 10f), Quaternion.identity);
        RadarItem[] radar = HudTests.Get<RadarItem[]>(human.Hud.GetComponentInChildren<HUDRadarHD>(), "m_characters");
        // The radar's items are indexed by local driver index, not by driver id.
        Assert.True(Engine.RunUntil(() => radar[mode.GetLocalDriverIndexFromDriverId(behind.Id)].gameObject.activeSelf, 10));

        // Every AI finishes first, so the race may not end while the human is still racing.
        foreach (Driver driver in mode.Drivers.Values)
        {
            if (driver.IsAi)
            {
                EndRace(race, driver.Kart);
            }
        }
        Assert.Equal(E_GameState.Race, mode.GameState);
        EndRace(race, human.Kart);
        Assert.Equal(E_GameState.End, mode.GameState);

        Press();
        Assert.Equal(E_GameState.Result, mode.GameState);
        Assert.Equal(PAGE.RACE_RESULTS, MenuManager.CurrentPage);
        RaceScoreData humanScore = Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(human.Id);
        // The human finished after all seven AIs, so rank 7 counted from 0, the last place, which
        // scores 1.
        Assert.Equal(7, humanScore.Rank);
        Assert.Equal(1, humanScore.RaceScore);
    }

    [Theory]
    [InlineData(HumanPlayersPlacement.BACK, 2, 6, 7)]
    [InlineData(HumanPlayersPlacement.FRONT, 2, 0, 1)]
    [InlineData(HumanPlayersPlacement.MIXED, 1, 0, 7)]
    public void TheStartGridPlacesHumansAsThePreferenceSaysAndGivesEachDriverItsOwnSlot(HumanPlayersPlacement placement, int nbHumans, int fromRank, int toRank)
    {
        // BACK with two humans expects ranks 6 and 7, so slots 1 and 0; FRONT expects ranks 0 and
        // 1, slots 7 and 6; MIXED lets one human take any rank.
        SetPlacement(placement);
        SingleRaceGameMode mode = BuildTrack<SingleRaceGameMode>(nbHumans);
        Engine.RunFrames(1);

        HashSet<int> slots = new HashSet<int>();
        foreach (Driver driver in mode.Drivers.Values)
        {
            // HashSet.Add returns false on a slot already used, so two drivers on one slot fail
            // here.
            Assert.True(slots.Add(Slot(mode, driver)));
            int rank = Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(driver.Id).Rank;
            // Rank 0 starts on the last slot.
            Assert.Equal(7 - rank, Slot(mode, driver));
            if (driver.IsHuman)
            {
                Assert.InRange(rank, fromRank, toRank);
            }
        }
        // All eight slots used, one driver each.
        Assert.Equal(8, slots.Count);
    }

    [Fact]
    public void UnfinishedDriversAreScoredAfterTheFinishedOnesByDistanceToTheEnd()
    {
        SetPlacement(HumanPlayersPlacement.BACK);
        SingleRaceGameMode mode = BuildTrack<SingleRaceGameMode>();
        Engine.RunFrames(1);
        RcRace race = GameObject.Find("Race").GetComponent<RcRace>();
        // Started directly, without going through the countdown states.
        race.StartRace();

        List<Driver> drivers = new List<Driver>(mode.Drivers.Values);
        RankingManager ranking = Singleton<GameConfigurator>.Instance.RankingManager;
        // With no one finished, the whole grid is ranked from the first place.
        mode.UpdateScores();
        // 16 is the first place's score, so someone is ranked first with nobody finished.
        Assert.Contains(drivers, driver => ranking.GetScoreData(driver.Id).RaceScore == 16);

        EndRace(race, drivers[3].Kart);
        // Driver 3 finishes before driver 5, so they take the first two places in that order.
        EndRace(race, drivers[5].Kart);
        for (int i = 0; i < drivers.Count; i++)
        {
            // Driver i is 100 × (8 − i) from the end: driver 0 at 800 m, driver 7 at 100 m, so
            // nearer drivers rank higher.
            drivers[i].Kart.RaceStats.SetDistToEndOfRace(100f * (8 - i));
        }
        mode.UpdateScores();
        mode.FillResults();

        // 3 and 5 by finishing order, then the unfinished ones from nearest to farthest: 7, 6, 4,
        // 2, 1, 0.
        int[] expectedOrder = { 3, 5, 7, 6, 4, 2, 1, 0 };
        for (int place = 0; place < 8; place++)
        {
            Assert.Equal(drivers[expectedOrder[place]].Id, ranking.GetRaceScoreData(place).DriverId);
            // Each place scores the game settings' championship score of that place.
            Assert.Equal(Singleton<GameConfigurator>.Instance.GameSettings.ChampionShipScores[place], ranking.GetRaceScoreData(place).RaceScore);
        }
    }

    [Fact]
    public void TheChampionshipMovesToItsNextRaceAndRanksByTotalScore()
    {
        ChampionShipGameMode mode = BuildTrack<ChampionShipGameMode>();
        GameConfigurator configurator = Championship(0);
        Engine.RunFrames(1);
        RankingManager ranking = configurator.RankingManager;
        List<Driver> drivers = new List<Driver>(mode.Drivers.Values);

        // First race: driver 0 wins. Second race: driver 1 wins, driver 0 is fourth.
        ranking.SetRaceScore(drivers[0].Id, 16);
        ranking.SetRaceScore(drivers[1].Id, 8);
        // Starts the second race with the first race's scores kept in the totals.
        ranking.StartRace();
        ranking.SetRaceScore(drivers[1].Id, 16);
        ranking.SetRaceScore(drivers[0].Id, 6);
        // Totals become driver 1: 8 + 16 = 24, driver 0: 16 + 6 = 22, driver 2: 12, the order
        // asserted below.
        ranking.SetRaceScore(drivers[2].Id, 12);
        mode.FillResults();

        Assert.Equal(drivers[1].Id, ranking.GetChampionshipScoreData(0).DriverId);
        Assert.Equal(24, ranking.GetChampionshipScoreData(0).ChampionshipScore);
        Assert.Equal(drivers[0].Id, ranking.GetChampionshipScoreData(1).DriverId);
        Assert.Equal(drivers[2].Id, ranking.GetChampionshipScoreData(2).DriverId);

        // Restarting drops the second race's points: driver 0 goes back to the 16 from race one.
        ranking.RestartRace();
        Assert.Equal(16, ((ChampionShipScoreData)ranking.GetScoreData(drivers[0].Id)).ChampionshipScore);

        GameManager.StartNextChampionshipRace();
        // From track index 0 to 1, whose scene is Track2, also set as the level to load.
        Assert.Equal(1, configurator.CurrentTrackIndex);
        Assert.Equal("Track2", configurator.StartScene);
        Assert.Equal("Track2", LoadingManager.LevelToLoad);
    }

    [Fact]
    public void AChampionshipFinishedSecondAfterWinningItsLastRaceEarnsThePodiumRewardNotTheWinners()
    {
        ChampionShipGameMode mode = BuildTrack<ChampionShipGameMode>();
        // Index 3 is the last of the four tracks, so the championship ends with this race.
        GameConfigurator configurator = Championship(3);
        RewardCharacter winner = ProgressTests.Reward<RewardCharacter>(E_ConditionOperator.AND);
        winner.Character = ECharacter.JON;
        // The winner's reward needs rank 0; the podium's below needs rank 2 or better.
        ProgressTests.ChampionShipCondition(winner, "Championship", 0);
        RewardKart podium = ProgressTests.Reward<RewardKart>(E_ConditionOperator.AND);
        podium.Kart = ECharacter.JON;
        ProgressTests.ChampionShipCondition(podium, "Championship", 2);
        typeof(PlayerGameEntities).GetProperty("RewardList").SetValue(null, new List<RewardBase> { winner, podium });
        Engine.RunFrames(1);
        RcRace race = GameObject.Find("Race").GetComponent<RcRace>();
        race.StartRace();

        // An AI leads the cup by 30 points before its last race, which the human wins.
        Driver human = mode.GetLocalHumanDriver(0);
        List<Driver> ais = new List<Driver>(mode.Drivers.Values).FindAll(driver => driver.IsAi);
        // Set before StartRace, so the 30 points count as an earlier race in the AI's total.
        configurator.RankingManager.SetRaceScore(ais[0].Id, 30);
        configurator.RankingManager.StartRace();
        EndRace(race, human.Kart);
        // The human finishes first and scores 16, but the AI's 30 plus this race's points keep it
        // ahead, leaving the human at rank 1.
        ais.ForEach(driver => EndRace(race, driver.Kart));
        // Entering the result state saves the rank and gives the rewards asserted below.
        mode.SetGameState(E_GameState.Result);

        GameSaveManager save = Singleton<GameSaveManager>.Instance;
        Assert.Equal(1, save.GetRank("Championship", Difficulty.NORMAL));
        Assert.Equal(UnlockableItemSate.NEWUNLOCKED, save.GetKartState(ECharacter.JON));
        Assert.Equal(UnlockableItemSate.LOCKED, save.GetCharacterState(ECharacter.JON));
    }

    // The start's own first scene: the persistent managers and the splash screen.
    [Fact]
    public void TheBootShowsTheLogosThenReachesMenuRootThroughTheLoadingScreen()
    {
        Program.CreateFirstScene();
        // Taken before the scenes change, so the asserts can check that these same instances are
        // still the current ones at MenuRoot.
        SplashScreen splash = Object.FindObjectOfType<SplashScreen>();
        GkInputModule module = GkInputModule.Instance;
        UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;

        // LoadingScreen is expected to load first, then MenuRoot.
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("LoadingScreen").isLoaded, 600));
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("MenuRoot").isLoaded, 600));
        Engine.RunFrames(1);
        Assert.Equal("MenuRoot", SceneManager.GetActiveScene().name);
        // Unity's == reports a destroyed object as null, so this checks that the splash screen was
        // destroyed.
        Assert.True(splash == null);
        // The menus' input module and event system, kept from the first scene.
        Assert.True(module != null && GkInputModule.Instance == module);
        Assert.True(eventSystem != null && UnityEngine.EventSystems.EventSystem.current == eventSystem);
        // The texts of the start's language.
        Assert.Equal("Play", Localization.instance.Get("MENU_MAIN_PLAY"));
    }
}
