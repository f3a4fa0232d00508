/*
 * Checks item launches and their effects, pool cleanup on leaving a race, coin and puzzle pickups
 * and their saving, and the giveitem and setlaps console commands, all on a scene built by hand.
 * Prefab makes one pool entry from a dormant template object. BuildTrack adds the persistent
 * managers, hands the pools to GKResourcesManager, loads game data and creates the GameMode and
 * RcRace. AddAiKart then places AI karts with chosen ranks. Tests set items through KartBonusMgr
 * and run frames until an effect starts or ends.
 */
using System;
using System.IO;
using System.Reflection;
using Galnovo;
using TMPro;
using UnityEngine;
using Xunit;

public class ItemTests : EngineTest
{

    // What an item prefab holds, under an inactive holder as a prefab is out of the scene.
    private static GKResourcesManager.ResourceToInitialize Prefab(GKResourcesManager.GKResources resource, Type entity, string child = null)
    {
        GameObject holder = new GameObject("Prefabs");
        // A component added under an inactive object gets no Awake or Start, so the template never
        // acts as a live item in the scene.
        holder.SetActive(false);
        GameObject prefab = new GameObject(resource.ToString());
        prefab.transform.SetParent(holder.transform, false);
        prefab.AddComponent(entity);
        if (child != null)
        {
            // Only the UFO test passes a child name; it gets a child object carrying a UFO
            // component.
            GameObject saucer = new GameObject(child);
            saucer.transform.SetParent(prefab.transform, false);
            saucer.AddComponent<UFO>();
        }
        // Each pooled resource gets two instances.
        GKResourcesManager.ResourceToInitialize toLoad = new GKResourcesManager.ResourceToInitialize { Resource = resource, PoolSize = 2 };
        Set(toLoad.ObjectToLoad, "m_resource", prefab);
        return toLoad;
    }

    // The persistent managers with the item pools, and a track whose game mode made the local
    // player's kart; the AI karts are added with their rank.
    private static GameMode BuildTrack(params GKResourcesManager.ResourceToInitialize[] pools)
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<ConsoleCommand>();
        managers.AddComponent<ResourceManager>();
        managers.AddComponent<SoundManager>();
        managers.AddComponent<GameManager>();
        // Track1 matches the TrackList entry and the "Track1_" puzzle ids used in the coin test.
        managers.AddComponent<GameConfigurator>().StartScene = "Track1";
        managers.AddComponent<GkNetMgr>();
        managers.AddComponent<BonusMgr>();
        managers.AddComponent<SaveManagerSteam>();
        managers.AddComponent<GameSaveManager>().Load(save => { });
        managers.AddComponent<RewardManager>();
        Set(managers.AddComponent<GkAchievementChecker>(), "m_achievements", Program.Achievements());
        GameObject resources = new GameObject("GKResources");
        // GKResourcesManager is added while its object is inactive, so m_resources is filled
        // before Awake runs on SetActive(true) and it starts with the pools given.
        resources.SetActive(false);
        Set(resources.AddComponent<GKResourcesManager>(), "m_resources", pools);
        resources.SetActive(true);
        LoadGameData();

        GameMode mode = new GameObject("GameMode").AddComponent<GameMode>();
        new GameObject("Race").AddComponent<RcRace>();
        // Two frames let the game mode create the local human driver and its kart.
        Engine.RunFrames(2);
        return mode;
    }

    private static Kart AddAiKart(GameMode mode, int driverId, int rank, Vector3 position)
    {
        Kart kart = mode.CreatePlayer(ECharacter.NONE, ECharacter.NONE, "", "", 0, driverId, -1, false, true, E_AILevel.AVERAGE).Kart;
        // In these tests rank 0 is the front: the leader gets 0 and the karts behind it get 1 and
        // 2.
        kart.RaceStats.SetRank(rank);
        kart.transform.position = position;
        return kart;
    }


    [Fact]
    public void AnAutolockPieHitsTheKartAheadWhichLosesControlForTheEffectsDurationThenGetsItBack()
    {
        GameMode mode = BuildTrack(Prefab(GKResourcesManager.GKResources.AUTOLOCK_PIE, typeof(AutolockPieBonusEntity)));
        Kart player = mode.GetLocalHumanDriver(0).Kart;
        player.RaceStats.SetRank(1);
        Kart leader = AddAiKart(mode, 1, 0, new Vector3(0f, 0f, 10f));
        bool touched = false;
        // The handler is static, so it records whether the effect was launched on the leader and
        // is cleared again below.
        UpsideDownBonusEffect.OnLaunch += driver => touched = driver == leader.Driver;

        player.GetBonusMgr().SetItem(BonusCategory.AUTOLOCK_PIE, 1, 0, false);
        Assert.True(player.GetBonusMgr().LaunchItem(false));
        Assert.Equal(0, player.GetBonusMgr().ItemCount);
        // The single pie has been used, so a second launch fails.
        Assert.False(player.GetBonusMgr().LaunchItem(false));
        // The pie is taken from the autolock list now, because the list is empty once the pie
        // hits.
        PieBonusEntity pie = (PieBonusEntity)Singleton<BonusMgr>.Instance.AutolockPieEntities[0];

        BonusEffect upsideDown = leader.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_UPSIDE_DOWN);
        // The leader is 10 units ahead; the pie gets up to 60 frames to reach it.
        Assert.True(Engine.RunUntil(() => upsideDown.Activated, 60));
        UpsideDownBonusEffect.OnLaunch = null;
        Assert.True(touched);
        Assert.False(leader.Driver.IsControlActive);
        Assert.True(player.Driver.IsControlActive);
        Assert.Empty(Singleton<BonusMgr>.Instance.AutolockPieEntities);
        Assert.False(pie.gameObject.activeSelf);

        // Runs two frames short of the effect's length in frames. For example, a duration of 3
        // with a step of 0.02 gives 150 frames: after 148 the effect is still on, and after 3 more
        // (151) it has ended.
        Engine.RunFrames((int)System.Math.Round(upsideDown.EffectDuration / Engine.FrameStep) - 2);
        Assert.True(upsideDown.Activated);
        Engine.RunFrames(3);
        Assert.False(upsideDown.Activated);
        Assert.True(leader.Driver.IsControlActive);
    }

    [Fact]
    public void LoadingTheMenuAfterARaceLeavesNoItemOfItActive()
    {
        GameMode mode = BuildTrack(Prefab(GKResourcesManager.GKResources.DIAMOND, typeof(DiamondBonusEntity)));
        KartBonusMgr items = mode.GetLocalHumanDriver(0).Kart.GetBonusMgr();
        items.SetItem(BonusCategory.DIAMOND, 1, 0, false);
        Assert.True(items.LaunchItem(true));
        BonusEntity diamond = Singleton<BonusMgr>.Instance.DiamondEntities[0];
        Assert.True(diamond.gameObject.activeSelf);

        // Loading the menu returns the diamond to its pool, so the list is empty and the object is
        // inactive.
        LoadingManager.LoadLevel("MenuRoot");
        Assert.Empty(Singleton<BonusMgr>.Instance.DiamondEntities);
        Assert.False(diamond.gameObject.activeSelf);
    }

    [Fact]
    public void TheItemButtonLaunchesTheHeldItem()
    {
        Kart player = BuildTrack().GetLocalHumanDriver(0).Kart;
        player.GetBonusMgr().SetItem(BonusCategory.LASAGNA, 1, 0, false);

        // The item is launched through the input action rather than by calling LaunchItem.
        RaceTests.Press("UseBonus");

        Assert.Equal(0, player.GetBonusMgr().ItemCount);
        // The lasagna is used up and the kart boosts.
        Assert.True(player.IsBoosting());
    }

    [Fact]
    public void ASecondUfoIsRefusedWhileOneHoldsTheLeaderAndTheConsoleGivesPerfumeInstead()
    {
        GameMode mode = BuildTrack(Prefab(GKResourcesManager.GKResources.UFO, typeof(UFOBonusEntity), "Saucer"));
        Kart player = mode.GetLocalHumanDriver(0).Kart;
        player.RaceStats.SetRank(2);
        Kart leader = AddAiKart(mode, 1, 0, new Vector3(0f, 0f, 20f));
        Kart second = AddAiKart(mode, 2, 1, new Vector3(0f, 0f, 10f));
        // One frame passes after the AI karts are added and before the UFO is launched.
        Engine.RunFrames(1);

        player.GetBonusMgr().SetItem(BonusCategory.UFO, 1, 0, false);
        Assert.True(player.GetBonusMgr().LaunchItem(false));
        UFOBonusEntity ufo = Singleton<BonusMgr>.Instance.UFOEntity;
        BonusEffect levitate = leader.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_LEVITATE);
        Assert.True(Singleton<BonusMgr>.Instance.IsUfoInUse);
        // The UFO lifts the leader at once, taking its control and making it invulnerable.
        Assert.True(levitate.Activated);
        Assert.False(leader.Driver.IsControlActive);
        Assert.True(leader.Driver.IsInvulnerable);

        second.GetBonusMgr().SetItem(BonusCategory.UFO, 1, 0, false);
        // While the UFO is busy, the second kart's launch is refused and it keeps its one item.
        Assert.False(second.GetBonusMgr().LaunchItem(false));
        Assert.Equal(1, second.GetBonusMgr().ItemCount);
        // Typing giveitem ufo prints nothing, and the local player is given perfume instead of a
        // UFO.
        Assert.Empty(ConsoleTests.Type("giveitem ufo"));
        Assert.Equal(BonusCategory.PARFUME, player.GetBonusMgr().Item);

        // The UFO first lands within 60 frames, then the levitation ends within 200 more. After
        // that the UFO slot is free and the second kart's held UFO can launch.
        Assert.True(Engine.RunUntil(() => ufo.GetState() == BonusEntity.BONUS_STATE.BONUS_ONGROUND, 60));
        Assert.True(Engine.RunUntil(() => !levitate.Activated, 200));
        Assert.True(leader.Driver.IsControlActive);
        Assert.False(Singleton<BonusMgr>.Instance.IsUfoInUse);
        Assert.Null(Singleton<BonusMgr>.Instance.UFOEntity);
        Assert.True(second.GetBonusMgr().LaunchItem(false));
    }

    [Fact]
    public void ACoinAndPuzzlePiecesTakenByTheHumanKartAreCountedAndSaved()
    {
        GameMode mode = BuildTrack();
        Kart player = mode.GetLocalHumanDriver(0).Kart;
        Kart ai = AddAiKart(mode, 1, 0, Vector3.zero);
        SoundManager sounds = Singleton<GameManager>.Instance.SoundManager;
        // Every sound source gets a clip, so isPlaying can report the puzzle sounds below.
        foreach (AudioSource source in sounds.SoundsList)
        {
            source.clip = new AudioClip();
        }
        // Piece 0 is unlocked beforehand, so it starts as already taken.
        Singleton<GameSaveManager>.Instance.UnlockPuzzlePiece("Track1_0", false);
        TrackList tracks = new GameObject("Tracks").AddComponent<TrackList>();
        tracks.Tracks.Add("Track1");
        // PlayerGameEntities.TrackList is a static property; it is swapped by reflection and put
        // back after the puzzle checks.
        PropertyInfo trackList = typeof(PlayerGameEntities).GetProperty("TrackList");
        object previousTracks = trackList.GetValue(null);
        trackList.SetValue(null, tracks);

        // The AI's coin is gone but earns nothing; the player's is counted.
        foreach (Kart kart in new[] { ai, player })
        {
            RaceCoin coin = new GameObject("Coin").AddComponent<RaceCoin>();
            Set(coin, "m_coins", 1);
            Light light = new GameObject("Light").AddComponent<Light>();
            light.transform.SetParent(coin.transform);
            // The coin's light goes off for both karts, so it is taken either way.
            coin.DoOnTriggerEnter(kart.gameObject, 0);
            Assert.False(light.enabled);
        }

        RacePuzzlePiece[] pieces = new RacePuzzlePiece[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject pieceObject = new GameObject("Piece" + i);
            pieceObject.SetActive(false);
            pieceObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            pieces[i] = pieceObject.AddComponent<RacePuzzlePiece>();
            pieces[i].Index = i;
            // Each piece is activated only after its Index is set, so what it does on becoming
            // active sees that index.
            pieceObject.SetActive(true);
        }
        Assert.True(pieces[0].m_bAlreadyTaken);

        Assert.False(pieces[1].m_bAlreadyTaken);
        // Piece 2 is still missing: taking piece 1 does not complete the puzzle.
        pieces[1].DoOnTriggerEnter(player.gameObject, 0);
        // Taking piece 1 plays the take sound. Piece 2 then completes the set of three and plays
        // the full-puzzle sound.
        Assert.True(sounds.SoundsList[(int)ERaceSounds.TakePuzzle].isPlaying);
        Assert.False(sounds.SoundsList[(int)ERaceSounds.FullPuzzle].isPlaying);
        pieces[2].DoOnTriggerEnter(player.gameObject, 0);
        Assert.True(sounds.SoundsList[(int)ERaceSounds.FullPuzzle].isPlaying);
        trackList.SetValue(null, previousTracks);

        // Frames run before the save manager is destroyed. A fresh manager then loads from
        // storage, which shows the pieces and the coin were actually saved.
        Engine.RunFrames(2);
        UnityEngine.Object.DestroyImmediate(Singleton<GameSaveManager>.Instance);
        GameSaveManager saved = new GameObject("Reloaded").AddComponent<GameSaveManager>();
        saved.Load(save => { });
        Engine.RunFrames(2);
        Assert.True(saved.IsPuzzlePieceUnlocked("Track1_1"));
        Assert.True(saved.IsPuzzlePieceUnlocked("Track1_2"));
        // The private m_gameSave is read by reflection. Coins is 1 because only the player's coin
        // counted.
        GameSave save = (GameSave)typeof(GameSaveManager).GetField("m_gameSave", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(saved);
        Assert.Equal(1, save.GetInt("coins"));
    }

    [Fact]
    public void GiveitemAndSetlapsTypedOnTheConsoleGiveTheItemAndChangeTheLaps()
    {
        GameMode mode = BuildTrack();
        new GameObject("Localization").AddComponent<LocalizationManager>();
        MenuHDPlayerRaceHUD hud = new GameObject("PlayerHUD").AddComponent<MenuHDPlayerRaceHUD>();
        hud.gameObject.AddComponent<Canvas>();
        HUDPositionHD position = new GameObject("Position").AddComponent<HUDPositionHD>();
        position.transform.SetParent(hud.transform);
        TextMeshProUGUI lapLabel = position.gameObject.AddComponent<TextMeshProUGUI>();
        Set(position, "m_labelLap", lapLabel);
        // The HUD is initialised and given to the local driver, so setlaps can update its lap
        // label.
        hud.Init(0, null);
        mode.GetLocalHumanDriver(0).Hud = hud;
        KartBonusMgr items = mode.GetLocalHumanDriver(0).Kart.GetBonusMgr();

        // Two commands are typed in one call; no output lines means both succeeded.
        Assert.Empty(ConsoleTests.Type("giveitem pie 2", "setlaps 5"));
        Assert.Equal(BonusCategory.PIE, items.Item);
        Assert.Equal(2, items.ItemCount);
        Assert.Equal(5, GameObject.Find("Race").GetComponent<RcRace>().NbLaps);
        // With 5 laps and the first lap under way, the label ends with " : 1 / 5".
        Assert.EndsWith(" : 1 / 5", lapLabel.text);

        // An unknown item name prints one error and leaves the held item unchanged.
        Assert.Equal(new[] { "Item not found" }, ConsoleTests.Type("giveitem sword"));
        Assert.Equal(BonusCategory.PIE, items.Item);

        // After RegisterCommands(false), the same giveitem command gives exactly one line of
        // output.
        ConsoleCommands.RegisterCommands(false);
        Assert.Single(ConsoleTests.Type("giveitem pie"));
    }
}
