using System;
using System.Collections.Generic;
using System.Reflection;
using Galnovo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds HUD pages and parts the way their prefabs hold them, then checks the countdown,
/// leaderboards, race HUD, pause, results, podium, time trial and rewards screens.
/// </summary>
public class HudTests : EngineTest
{

    // A component as its prefab holds it, on a new child of parent: each empty inspector reference
    // to an object or a component (also in arrays and enum arrays) gets a child of its own, filled
    // the same way.
    internal static T Part<T>(Transform parent, int depth = 3) where T : Component
    {
        return (T)Part(typeof(T), parent, depth);
    }

    /// <summary>
    /// depth limits the recursion. Each nested component reference is built one level lower, and at
    /// 0 its fields stay empty. With the default 3, a part's sub-parts are filled at 2 and theirs
    /// at 1, while parts three levels down keep empty references.
    /// </summary>
    private static Component Part(Type type, Transform parent, int depth)
    {
        GameObject child = new GameObject(type.Name);
        child.transform.SetParent(parent);
        Component component = child.AddComponent(type);
        // Only classes of the game's own assembly are walked, so engine base classes such as
        // MonoBehaviour never get their fields filled.
        for (Type owner = type; owner.Assembly == typeof(HUDInGameHD).Assembly && depth > 0; owner = owner.BaseType)
        {
            foreach (FieldInfo field in owner.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // This mirrors the inspector: only public fields and fields marked SerializeField
                // are filled.
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                {
                    continue;
                }
                object value = field.GetValue(component);
                // A field whose type exposes RawArray is a wrapper. Its backing array is filled
                // instead of the field itself.
                PropertyInfo raw = field.FieldType.GetProperty("RawArray");
                if (raw != null)
                {
                    value = value ?? Activator.CreateInstance(field.FieldType);
                    // The wrapper is stored back on the component, so the array filled below is
                    // the one the component holds.
                    field.SetValue(component, value);
                    value = raw.GetValue(value);
                }
                if (value is Array array)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Only empty slots are filled; slots already set are kept. The element
                        // type comes from the array's runtime type.
                        array.SetValue(array.GetValue(i) ?? Reference(array.GetType().GetElementType(), child.transform, depth), i);
                    }
                }
                else if (value == null || value.Equals(null))
                {
                    // This branch is reached both for a null reference and for a Unity object that
                    // compares equal to null.
                    field.SetValue(component, Reference(field.FieldType, child.transform, depth));
                }
            }
        }
        return component;
    }

    /// <summary>
    /// A GameObject reference gets a bare child, and a Transform gets the transform of such a
    /// child. A concrete component gets a filled part one level deeper. Anything else, including
    /// abstract types and assets such as sprites, comes back null and stays empty.
    /// </summary>
    private static object Reference(Type type, Transform parent, int depth)
    {
        if (type == typeof(GameObject))
        {
            GameObject child = new GameObject("Object");
            child.transform.SetParent(parent);
            return child;
        }
        if (type == typeof(Transform))
        {
            // A Transform cannot be added with AddComponent, but every GameObject already carries
            // one.
            return ((GameObject)Reference(typeof(GameObject), parent, depth)).transform;
        }
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            return Part(type, parent, depth - 1);
        }
        return null;
    }

    // The menu colours, and the menu sprites each one named after its slot (e.g. "m_playersRanks2").
    internal static void Sprites()
    {
        // An existing instance is reused; a new one, with its colours, is only made when none
        // exists.
        UISprites sprites = UISprites.Instance;
        if (sprites == null)
        {
            sprites = new GameObject("Sprites").AddComponent<UISprites>();
            sprites.gameObject.AddComponent<UIColors>();
        }
        // Only non-public instance fields are filled; public ones are left as they are.
        foreach (FieldInfo field in typeof(UISprites).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            PropertyInfo raw = field.FieldType.GetProperty("RawArray");
            object value = field.GetValue(sprites);
            if (raw != null)
            {
                // Unlike Part, the wrapper is always replaced with a new one, so sprites set
                // earlier are dropped.
                value = Activator.CreateInstance(field.FieldType);
                field.SetValue(sprites, value);
                value = raw.GetValue(value);
            }
            if (value is Sprite[] array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    // The name is the field name followed by the index. Index 3 of m_medalIcons
                    // gives "m_medalIcons3", which the tests compare against sprite.name.
                    array[i] = new Sprite { name = field.Name + i };
                }
            }
            else if (field.FieldType == typeof(Sprite))
            {
                field.SetValue(sprites, new Sprite { name = field.Name });
            }
        }
    }

    // A page as its prefab holds it: an inactive object with its container; its menus each on a
    // child with a canvas.
    internal static C Page<C>(PAGE page) where C : MenuHDContainer
    {
        GameObject root = new GameObject(page.ToString());
        // The root is made inactive before the container is added, so the container does not wake
        // until the page is shown.
        root.SetActive(false);
        root.AddComponent<Canvas>();
        return root.AddComponent<C>();
    }

    internal static M Menu<M>(MenuHDContainer page) where M : AbstractMenuHD
    {
        M menu = Part<M>(page.transform);
        menu.gameObject.AddComponent<Canvas>();
        // The first menu added to a page becomes its m_mainMenu; later menus leave it unchanged.
        if (page.GetType().GetField("m_mainMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page) == null)
        {
            Set(page, "m_mainMenu", menu);
        }
        return menu;
    }

    // The race HUD page of nbPlayers local players: the common HUD with its minimap, and one
    // player HUD each with its parts.
    internal static HUDMenuHDContainer RaceHudPage(int nbPlayers)
    {
        // One player gets the solo page, two get the duo split and more get the multi split.
        HUDMenuHDContainer page = Page<HUDMenuHDContainer>(nbPlayers == 1 ? PAGE.RACE_HUD_SOLO : nbPlayers == 2 ? PAGE.RACE_HUD_SPLIT_DUO : PAGE.RACE_HUD_SPLIT_MULTI);
        MenuHDCommonRaceHUD common = Menu<MenuHDCommonRaceHUD>(page);
        // The search includes inactive children, because the page root is inactive.
        HUDMiniMapHD miniMap = common.GetComponentInChildren<HUDMiniMapHD>(true);
        Set(miniMap, "m_playerLeftPrefab", Part<MiniMapPlayer>(miniMap.transform).gameObject);
        Set(miniMap, "m_playerRightPrefab", Part<MiniMapPlayer>(miniMap.transform).gameObject);
        List<AbstractMenuHD> players = new List<AbstractMenuHD>();
        for (int i = 0; i < nbPlayers; i++)
        {
            MenuHDPlayerRaceHUD player = Menu<MenuHDPlayerRaceHUD>(page);
            HUDCountdownHD countdown = Part<HUDCountdownHD>(player.transform);
            // Every image Part made under the countdown gets a number component pointing back to
            // the countdown.
            foreach (Image number in countdown.GetComponentsInChildren<Image>(true))
            {
                Set(number.gameObject.AddComponent<HUDCountdownNumber>(), "m_countdownHUD", countdown);
            }
            Part<HUDBonusHD>(player.transform);
            Part<HUDPositionHD>(player.transform);
            Part<HUDLapCounterHD>(player.transform);
            Part<HUDRadarHD>(player.transform).gameObject.AddComponent<RectTransform>();
            Part<HUDFadeHD>(player.transform);
            players.Add(player);
        }
        // The player menus are stored in creation order, so index i is local player i.
        Set(page, "m_playersMenus", players);
        return page;
    }

    internal static SingleMenuHDContainer TrackPresentationPage()
    {
        SingleMenuHDContainer page = Page<SingleMenuHDContainer>(PAGE.TRACK_PRESENTATION);
        Menu<MenuHDTrackPresentation>(page);
        return page;
    }

    [Fact]
    public void TheCountdownReachesGoStartsTheRaceAndHidesGoAfterItsDelay()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SoundManager>();
        managers.AddComponent<GameManager>();
        Driver driver = new GameObject("Driver").AddComponent<Driver>();
        // The countdown is started for local human 0.
        driver.LocalHumanId = 0;

        // As the prefab is loaded: the numbers are set before the HUD wakes up.
        GameObject hud = new GameObject("Countdown");
        hud.SetActive(false);
        HUDCountdownHD countdown = hud.AddComponent<HUDCountdownHD>();
        Image[] numbers = new Image[4];
        // Index 0 is Go and indices 1 to 3 are the numbers, so numbers[3] is the "3".
        string[] fields = { "m_spriteGo", "m_sprite1", "m_sprite2", "m_sprite3" };
        for (int i = 0; i < 4; i++)
        {
            numbers[i] = new GameObject(fields[i]).AddComponent<Image>();
            numbers[i].transform.SetParent(hud.transform);
            Set(countdown, fields[i], numbers[i]);
        }
        hud.SetActive(true);

        bool started = false;
        countdown.StartRace(driver);
        // The listener is added after StartRace and before any number finishes.
        countdown.OnFinishCountdown.AddListener(() => started = true);
        countdown.SetCountdown(3);
        Assert.True(numbers[3].gameObject.activeSelf);
        countdown.OnFinishNumberAnimation();
        // After the first number's animation the timer reads 3, and the race has not started yet.
        Assert.Equal(3f, countdown.RealTimer);
        Assert.False(started);

        countdown.SetCountdown(0);
        Assert.True(numbers[0].gameObject.activeSelf);
        // Showing Go hides the number shown before it.
        Assert.False(numbers[3].gameObject.activeSelf);
        countdown.OnFinishNumberAnimation();
        // The end of Go's animation is what raises OnFinishCountdown.
        Assert.True(started);
        // The HUD hides itself within 600 frames of Go.
        Assert.True(Engine.RunUntil(() => !hud.activeSelf, 600));
    }

    // The desktop platform's leaderboards, and the player whose scores they keep.
    private static void AddSteamLeaderboards()
    {
        GameObject platform = new GameObject("PlatformSteam");
        platform.AddComponent<SteamManager>();
        platform.AddComponent<LeaderboardManagerSteam>();
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameConfigurator>();
        // One frame lets the managers start up before the first leaderboard call.
        Engine.Frame();
    }

    private static TimeSpan WorldRecord(int grandPrix, int track)
    {
        TimeSpan record = TimeSpan.Zero;
        bool answered = false;
        // The answer arrives through the callback in a later frame, so record stays zero until
        // answered is set.
        GkLeaderboardManager.GetWorldRecord(grandPrix, track, (int gp, int t, TimeSpan time, bool success) =>
        {
            Assert.True(success);
            record = time;
            answered = true;
        });
        // The test allows up to 10 frames for the answer.
        Assert.True(Engine.RunUntil(() => answered, 10));
        return record;
    }

    [Fact]
    public void AnUploadedTimeComesBackInTheWorldRankingAndAsTheRecordAndASlowerOneDoesNotReplaceIt()
    {
        AddSteamLeaderboards();
        // Grand prix 3, track 2: a board no other test writes.
        GkLeaderboardManager.AddScore(3, 2, 83500, 0x0102);
        Engine.RunFrames(3);
        // Scores are milliseconds: 83500 comes back as 1 minute 23.5 seconds.
        Assert.Equal(TimeSpan.FromMilliseconds(83500), WorldRecord(3, 2));

        // A slower time, 90 seconds, uploaded with combination 0.
        GkLeaderboardManager.AddScore(3, 2, 90000, 0);
        Engine.RunFrames(3);
        // The record is still the first time, 83500 ms, which formats as "1:23.500".
        Assert.Equal("1:23.500", WorldRecord(3, 2).FormatRaceTime());

        List<LeaderboardManager.LeaderboardRow> ranking = null;
        LeaderboardManager.LeaderboardRow playerRow = default(LeaderboardManager.LeaderboardRow);
        GkLeaderboardManager.GetWorldLeaderboardRows(3, 2, (uint board, LeaderboardManager.LeaderboardRow player, List<LeaderboardManager.LeaderboardRow> rows) =>
        {
            playerRow = player;
            ranking = rows;
        });
        Assert.True(Engine.RunUntil(() => ranking != null, 10));
        // Both uploads leave a single row, holding the better time at rank 1.
        LeaderboardManager.LeaderboardRow row = Assert.Single(ranking);
        Assert.Equal(1u, row.rank);
        Assert.Equal(83500u, row.data);
        Assert.Equal(1u, playerRow.rank);

        LeaderboardTimeTrialInfo info = default(LeaderboardTimeTrialInfo);
        // The secondary data carries the combination passed as the last argument of AddScore.
        info.UpdateCombination(row.secondaryData);
        // The first upload's combination is kept even though the slower one passed 0.
        Assert.Equal((ECharacter)2, info.character);
        Assert.Equal((ECharacter)1, info.kart);
    }

    internal static T Get<T>(object target, string field)
    {
        // Base types are walked one by one because DeclaredOnly with NonPublic cannot see private
        // fields declared on a base class. The most derived match wins, and public fields are
        // never found.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return (T)info.GetValue(target);
            }
        }
        throw new MissingFieldException(field);
    }

    private static T[] Raw<T>(object target, string field)
    {
        object array = Get<object>(target, field);
        // The array behind a RawArray wrapper field; the cast fails unless its elements are of
        // type T.
        return (T[])array.GetType().GetProperty("RawArray").GetValue(array);
    }

    internal static SingleMenuHDContainer SinglePage<M>(PAGE page) where M : AbstractMenuHD
    {
        SingleMenuHDContainer container = Page<SingleMenuHDContainer>(page);
        Menu<M>(container);
        return container;
    }

    [Fact]
    public void ThePositionHudShowsTheKartsRankAndLapsAsItsRaceStatsChange()
    {
        SingleRaceGameMode mode = RaceTests.BuildTrack<SingleRaceGameMode>();
        // One frame lets the track's objects start before the state change.
        Engine.RunFrames(1);
        mode.SetGameState(E_GameState.Start);
        RcRace race = UnityEngine.Object.FindObjectOfType<RcRace>();
        race.StartRace();
        Driver human = mode.GetLocalHumanDriver(0);
        Image rank = Get<Image>(human.Hud.Position, "m_rank");
        TMPro.TextMeshProUGUI laps = Get<TMPro.TextMeshProUGUI>(human.Hud.Position, "m_labelLap");
        Assert.EndsWith(": 1 / " + race.NbLaps, laps.text);

        // Crossing the start line moves the kart to lap 2; the label updates on the next frame.
        race.CrossStartLine(human.Kart);
        Engine.Frame();
        Assert.EndsWith(": 2 / " + race.NbLaps, laps.text);
        // The console's setlaps keeps the lap being run.
        Assert.Empty(ConsoleTests.Type("setlaps 4"));
        Assert.EndsWith(": 2 / 4", laps.text);
        // The rank sprite is named after the rank index, as Sprites names the slots.
        Assert.Equal("m_playersRanks" + human.Kart.RaceStats.GetRank(), rank.sprite.name);

        // Near the end of the ideal line, the kart leads.
        human.Kart.transform.position = new Vector3(0f, 0f, 99f);
        Engine.Frame();
        // Rank 0 is first place.
        Assert.Equal(0, human.Kart.RaceStats.GetRank());
        Assert.Equal("m_playersRanks0", rank.sprite.name);
        race.CrossStartLine(human.Kart);
        Assert.EndsWith(": 3 / " + race.NbLaps, laps.text);
        // Left as a loading leaves it, the HUD's radar stops hearing the items' static events.
        MenuManager.OrderNextMenu(PAGE.NONE);
    }

    // Buttons: 1 restart, 7 quit.
    [Theory]
    [InlineData(1, null)]
    [InlineData(7, "MenuRoot")]
    public void PauseStopsTimeResumeRestartsItAndRestartAndQuitGoWhereTheButtonsSay(int button, string level)
    {
        // The pause page is added to the track so the Pause button has a page to open.
        SingleRaceGameMode mode = RaceTests.BuildTrack<SingleRaceGameMode>(1, SinglePage<MenuHDPause>(PAGE.PAUSE));
        Engine.RunFrames(1);
        mode.SetGameState(E_GameState.Start);

        RaceTests.Press("Pause");
        Assert.Equal(PAGE.PAUSE, MenuManager.CurrentPage);
        // Pausing freezes time.
        Assert.Equal(0f, Time.timeScale);
        Button[] buttons = Raw<Button>(UnityEngine.Object.FindObjectOfType<MenuHDPause>(), "m_buttons");
        // Button 0 resumes: time runs again and the solo race HUD is back.
        buttons[0].onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(PAGE.RACE_HUD_SOLO, MenuManager.CurrentPage);

        RaceTests.Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        // The scene name is read before the button is pressed. Restart expects the level to load
        // to be the part of this name before the first underscore.
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Split('_')[0];
        buttons[button].onClick.Invoke();
        // Both restart and quit run time again before the level loads.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(level ?? scene, LoadingManager.LevelToLoad);
    }

    [Fact]
    public void TheResultsPageListsTheDriversByRankWithTheirScores()
    {
        MenuHDContainer page = SinglePage<MenuHDResultsLeaderboard>(PAGE.RACE_RESULTS);
        MenuHDResultsLeaderboard results = page.GetComponentInChildren<MenuHDResultsLeaderboard>(true);
        // One row is built here and used as the prefab each results row is made from.
        LeaderboardPlayer row = Part<LeaderboardPlayer>(results.transform);
        row.gameObject.AddComponent<Image>();
        Get<GameObject>(row, "m_congrats").AddComponent<Image>();
        // The congrats object needs an image and a text child.
        Part<TMPro.TextMeshProUGUI>(Get<GameObject>(row, "m_congrats").transform);
        Set(results, "m_leaderboardPlayerPrefab", row.gameObject);
        SingleRaceGameMode mode = RaceTests.BuildTrack<SingleRaceGameMode>(1, page);
        Engine.RunFrames(1);
        RcRace race = UnityEngine.Object.FindObjectOfType<RcRace>();
        race.StartRace();
        List<Driver> drivers = new List<Driver>(mode.Drivers.Values);
        // Drivers cross the line in reverse order, each for every lap, so drivers[7] finishes
        // first. That is why place p is checked against drivers[7 - p].
        for (int i = drivers.Count - 1; i >= 0; i--)
        {
            for (int lap = 0; lap < race.NbLaps; lap++)
            {
                race.CrossStartLine(drivers[i].Kart);
            }
        }
        // The icons of the loaded hats and kart customs: these drivers wear none.
        UISprites.HatIcons[""] = null;
        UISprites.KartCustomIcons[""] = null;
        mode.SetGameState(E_GameState.Result);
        Assert.Equal(PAGE.RACE_RESULTS, MenuManager.CurrentPage);

        RaceTests.Press();
        LeaderboardPlayer[] rows = Get<LeaderboardPlayer[]>(UnityEngine.Object.FindObjectOfType<MenuHDResultsLeaderboard>(), "m_players");
        int[] scores = Singleton<GameConfigurator>.Instance.GameSettings.ChampionShipScores;
        // Eight drivers: place p shows championship score p and has Rank p.
        for (int place = 0; place < 8; place++)
        {
            Assert.Equal(place, rows[place].Rank);
            Assert.Equal(scores[place].ToString(), Get<TMPro.TextMeshProUGUI>(rows[place], "m_nbPointsLabel").text);
            Driver driver = drivers[7 - place];
            // Only AI rows are checked by name, and that name is the character of the driver's
            // player data.
            if (driver.IsAi)
            {
                Assert.Equal(Singleton<GameConfigurator>.Instance.PlayerDataList[driver.Id].Character.ToString(), Get<TMPro.TextMeshProUGUI>(rows[place], "m_nameLabel").text);
            }
        }
    }

    [Fact]
    public void AfterTheLastRaceThePodiumShowsTheChampionshipsFirstThreeAndNextOpensThePause()
    {
        MenuHDContainer page = SinglePage<MenuHDGrandPrixCongrats>(PAGE.RACE_VICTORY_DETAILS);
        // Next only answers once this 2-second clip has played.
        Set(page.GetComponentInChildren<MenuHDGrandPrixCongrats>(true), "m_podiumCameraAnim", new AnimationClip { length = 2f });
        ChampionShipGameMode mode = RaceTests.BuildTrack<ChampionShipGameMode>(1, page, SinglePage<MenuHDPause>(PAGE.PAUSE));
        GameConfigurator configurator = RaceTests.Championship(3);
        PodiumSpots podium = new GameObject("Podium").AddComponent<PodiumSpots>();
        for (int i = 0; i < 3; i++)
        {
            podium.Spots.Add(new GameObject("Spot" + i));
            // Spot i sits at z = i, so a kart's position shows which place it took.
            podium.Spots[i].transform.position = new Vector3(0f, 5f, i);
        }
        Engine.RunFrames(1);
        List<Driver> drivers = new List<Driver>(mode.Drivers.Values);
        // Scores of 16, 12 and 10 put drivers 4, 2 and 0 first, second and third.
        configurator.RankingManager.SetRaceScore(drivers[4].Id, 16);
        configurator.RankingManager.SetRaceScore(drivers[2].Id, 12);
        configurator.RankingManager.SetRaceScore(drivers[0].Id, 10);
        mode.FillResults();

        GameManager.StartNextChampionshipRace();
        Assert.Equal(E_GameState.Podium, mode.GameState);
        Assert.Equal(PAGE.RACE_VICTORY_DETAILS, MenuManager.CurrentPage);
        Assert.Equal(new Vector3(0f, 5f, 0f), drivers[4].Kart.transform.position);
        Assert.Equal(new Vector3(0f, 5f, 1f), drivers[2].Kart.transform.position);
        Assert.Equal(new Vector3(0f, 5f, 2f), drivers[0].Kart.transform.position);

        // Next answers once the podium camera's clip has played.
        RaceTests.Press();
        // While the clip plays, the press is ignored.
        Assert.Equal(PAGE.RACE_VICTORY_DETAILS, MenuManager.CurrentPage);
        // The condition never holds, so all 150 frames run, carrying the test past the clip's 2
        // seconds.
        Engine.RunUntil(() => false, 150);
        RaceTests.Press();
        Assert.Equal(PAGE.PAUSE, MenuManager.CurrentPage);
    }

    // A time trial on "Track1" (medals at 20, 10, 7 and 3 seconds) whose save holds a bronze in
    // 99 seconds, with the results page and the pages after it.
    private static TimeTrialGameMode TimeTrial(params MenuHDContainer[] pages)
    {
        MenuHDContainer results = SinglePage<MenuHDResultsTimeTrial>(PAGE.TIME_TRIAL_RESULTS);
        // The medals panel's rows: a medal and a time each.
        HUDTimeTrialMedalsHD medals = results.GetComponentInChildren<HUDTimeTrialMedalsHD>(true);
        // RaceTime is a non-public nested type, so each row is built through reflection.
        Type rowType = typeof(HUDTimeTrialMedalsHD).GetNestedType("RaceTime", BindingFlags.NonPublic);
        // Each call makes a new row with its own medal image and time label.
        Func<object> row = () =>
        {
            object fields = Activator.CreateInstance(rowType);
            rowType.GetField("medal").SetValue(fields, Part<Image>(medals.transform));
            rowType.GetField("timeLabel").SetValue(fields, Part<TMPro.TextMeshProUGUI>(medals.transform));
            return fields;
        };
        object[] rows = Raw<object>(medals, "m_medalTimes");
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = row();
        }
        // The player's best time has a row of its own beside the medal rows.
        Set(medals, "m_playerBestTime", row());
        // The results page comes after the pages given.
        List<MenuHDContainer> allPages = new List<MenuHDContainer>(pages) { results };
        TimeTrialGameMode mode = RaceTests.BuildTrack<TimeTrialGameMode>(1, allPages.ToArray());
        ChampionShipData cup = new GameObject("Cup0").AddComponent<ChampionShipData>();
        cup.Tracks = new[] { "Track1", "Track2", "Track3", "Track4" };
        cup.TracksName = cup.Tracks;
        typeof(PlayerGameEntities).GetProperty("ChampionShipDataList").SetValue(null, new List<ChampionShipData> { cup });
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        configurator.GameModeType = E_GameModeType.TIME_TRIAL;
        configurator.ChampionShipData = cup;
        configurator.StartScene = "Track1";
        typeof(LoadingManager).GetField("s_levelToLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "Track1");
        TimeTrialConfig config = new GameObject("Track1Times").AddComponent<TimeTrialConfig>();
        // Times are in milliseconds: bronze is under 20 s, silver 10 s, gold 7 s and platinium 3
        // s.
        config.Bronze = 20000;
        config.Silver = 10000;
        config.Gold = 7000;
        config.Platinium = 3000;
        TimeTrialConfigsContainer.TimeTrialDatas times = new TimeTrialConfigsContainer.TimeTrialDatas();
        times[TrackId.TRACK_01] = config;
        Set(new GameObject("TimeTrialConfigs").AddComponent<TimeTrialConfigsContainer>(), "m_timeTrialConfigs", times);
        // The save starts with a bronze and a 99-second record, so any faster time is a new record
        // that upgrades the medal.
        Singleton<GameSaveManager>.Instance.SetMedal("Track1", E_TimeTrialMedal.Bronze, false);
        Singleton<GameSaveManager>.Instance.SetTimeTrialRecord("Track1", 99000, false);
        return mode;
    }

    // The human drives each lap in two seconds, then submits on the end screen.
    private static int Drive(TimeTrialGameMode mode)
    {
        Engine.RunFrames(1);
        mode.SetGameState(E_GameState.Start);
        // As the countdown's end does.
        mode.SetGameState(E_GameState.Race);
        RcRace race = UnityEngine.Object.FindObjectOfType<RcRace>();
        Kart kart = mode.GetLocalHumanDriver(0).Kart;
        for (int lap = 0; lap < race.NbLaps; lap++)
        {
            // The test allows 120 frames per lap.
            Engine.RunFrames(120);
            race.CrossStartLine(kart);
        }
        RaceTests.Press();
        // The race time is in milliseconds.
        return kart.RaceStats.GetRaceTime();
    }

    [Fact]
    public void ATimeTrialGivesTheMedalTheTimeEarnsAndSavesTheNewRecord()
    {
        TimeTrialGameMode mode = TimeTrial();
        int time = Drive(mode);
        // A time between 3 and 7 seconds earns gold but not platinium.
        Assert.InRange(time, 3000, 7000);

        Assert.Equal(PAGE.TIME_TRIAL_RESULTS, MenuManager.CurrentPage);
        int record = 0;
        Singleton<GameSaveManager>.Instance.GetTimeTrialRecord("Track1", ref record);
        // The time beats the saved 99 seconds, so it becomes the record.
        Assert.Equal(time, record);
        Assert.Equal(E_TimeTrialMedal.Gold, Singleton<GameSaveManager>.Instance.GetMedal("Track1", false));
        MenuHDResultsTimeTrial results = HUDInGameHD.TimeTrialResults;
        // The image shows the gold slot of m_medalIcons, named by Sprites.
        Assert.Equal("m_medalIcons3", Get<Image>(results, "m_playerMedalImage").sprite.name);
        Assert.Equal(TimeSpan.FromMilliseconds(time).FormatRaceTime(), Get<TMPro.TextMeshProUGUI>(results, "m_playerTimeLabel").text);
        Assert.True(Get<GameObject>(results, "m_newHighscoreContainer").activeSelf);
        // The panel beside them shows the new personal best.
        object best = Get<object>(Get<HUDTimeTrialMedalsHD>(results, "m_timeTrialMedals"), "m_playerBestTime");
        Assert.Equal(TimeSpan.FromMilliseconds(time).FormatRaceTime(), ((TMPro.TextMeshProUGUI)best.GetType().GetField("timeLabel").GetValue(best)).text);
    }

    [Fact]
    public void TheRewardsScreenShowsEachRewardGivenThenOpensThePause()
    {
        MenuHDContainer page = SinglePage<MenuHDRewards>(PAGE.REWARDS);
        // The rewards menu plays through an AudioSource on its own object.
        page.GetComponentInChildren<MenuHDRewards>(true).gameObject.AddComponent<AudioSource>();
        TimeTrialGameMode mode = TimeTrial(page, SinglePage<MenuHDPause>(PAGE.PAUSE));
        RewardHat hat = new GameObject("GoldHat").AddComponent<RewardHat>();
        hat.State = UnlockableItemSate.NEWUNLOCKED;
        hat.Items.Add("Hat_Gold");
        hat.Rarities.Add(ERarity.Rare);
        // This condition is gold on Track1, which Drive earns.
        RewardConditionTimeTrial condition = hat.gameObject.AddComponent<RewardConditionTimeTrial>();
        condition.Track = "Track1";
        condition.Medal = E_TimeTrialMedal.Gold;
        typeof(PlayerGameEntities).GetProperty("RewardList").SetValue(null, new List<RewardBase> { hat });
        // Hat icons are looked up by item name.
        UISprites.HatIcons["Hat_Gold"] = new Sprite { name = "Hat_Gold" };
        Drive(mode);

        // Drive's press left the results page, and this press moves on to the rewards.
        RaceTests.Press();
        Assert.Equal(PAGE.REWARDS, MenuManager.CurrentPage);
        MenuHDRewards rewards = UnityEngine.Object.FindObjectOfType<MenuHDRewards>();
        Assert.Equal("Hat_Gold", Get<TMPro.TextMeshProUGUI>(rewards, "m_rewardNameLabel").text);
        Assert.Equal("Hat_Gold", Get<Image>(rewards, "m_rewardImage").sprite.name);
        Image rarity = Get<Image>(rewards, "m_rewardRarityImage");
        Assert.True(rarity.gameObject.activeSelf);
        // The rarity sprite name carries the rarity's enum value as its slot index.
        Assert.Equal("m_hatRarityIcons" + (int)ERarity.Rare, rarity.sprite.name);
        // After the only reward, the next press opens the pause page.
        RaceTests.Press();
        Assert.Equal(PAGE.PAUSE, MenuManager.CurrentPage);
    }
}
