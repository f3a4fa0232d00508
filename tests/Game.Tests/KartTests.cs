using System.Collections.Generic;
using System.Reflection;
using Galnovo;
using UnityEngine;
using Xunit;

public class KartTests : EngineTest
{

    private static GameMode m_mode;

    // The managers a race holds, and a game mode (not started) that keeps the drivers.
    private static void BuildManagers()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<GameConfigurator>();
        managers.AddComponent<GkNetMgr>();
        LoadGameData();
        GameObject modeObject = new GameObject("GameMode");
        modeObject.SetActive(false);
        m_mode = modeObject.AddComponent<GameMode>();
        Singleton<GameManager>.Instance.GameMode = m_mode;
        Driver.ClearStoredCollisions();
    }

    // A driver as the game mode builds it from the player prefab, with a body to collide with.
    private static Driver BuildDriver(int id, bool isAi, Vector3 position)
    {
        Driver driver = m_mode.CreatePlayer(ECharacter.GARFIELD, ECharacter.GARFIELD, "", "", 0, id, isAi ? -1 : 0, false, isAi, E_AILevel.GOOD);
        driver.gameObject.AddComponent<Collider>();
        ((RcKinematicPhysic)driver.Kart.GetVehiclePhysic()).Teleport(position, Quaternion.identity);
        return driver;
    }

    private static void Collide(Driver driver, Driver other, Vector3 relativeVelocity)
    {
        ContactPoint contact = new ContactPoint { point = other.Kart.transform.position };
        driver.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>(), relativeVelocity, contact));
    }

    private static bool IsSpinning(Driver driver)
    {
        return driver.Kart.GetBonusMgr().GetBonusEffectMgr().GetBonusEffect(EBonusEffect.BONUSEFFECT_SPIN).Activated;
    }

    [Fact]
    public void TheBuilderMakesALocalHumanOrAnAiDriverOfThePlayerPrefab()
    {
        BuildManagers();
        Driver human = BuildDriver(0, false, Vector3.zero);
        Driver ai = BuildDriver(1, true, Vector3.zero);

        Assert.Equal(RcVehicle.ControlType.Human, human.Kart.GetControlType());
        Assert.True(human.GetComponent<KartHumanController>().enabled);
        Assert.False(human.GetComponent<GkVirtualController>().enabled);
        Assert.Equal(RcVehicle.ControlType.AI, ai.Kart.GetControlType());
        Assert.False(ai.GetComponent<KartHumanController>().enabled);
        Assert.False(ai.Kart.AttachedCamera.activeSelf);
        Assert.Equal(1, ai.Kart.GetVehicleId());
        Assert.Equal(ECharacter.GARFIELD, ai.GetComponentInChildren<CharacterCarac>().Owner);
    }

    [Fact]
    public void RaceStatsCountLapsPastTheCheckpointsAndEndTheRaceAtTheLapCount()
    {
        BuildManagers();
        GameObject line = new GameObject("IdealPath");
        line.AddComponent<RcMultiPath>();
        GameObject path = new GameObject("Path");
        path.transform.SetParent(line.transform);
        foreach (Vector3 point in new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 100f), new Vector3(100f, 0f, 100f), new Vector3(100f, 0f, 0f) })
        {
            new GameObject("Point").transform.SetParent(path.transform);
            path.transform.GetChild(path.transform.childCount - 1).position = point;
        }
        path.AddComponent<RcFastPathComp>();
        RcRace race = new GameObject("Race").AddComponent<RcRace>();
        Set(race, "m_nbLaps", 2);
        Set(race, "m_nbCheckPoints", 1);
        Kart first = BuildDriver(0, false, new Vector3(0f, 0f, 50f)).Kart;
        Kart second = BuildDriver(1, true, new Vector3(0f, 0f, 80f)).Kart;
        List<int> laps = new List<int>();
        first.OnLapEnded += (lap, nbLaps) => laps.Add(lap);
        bool ended = false;
        first.OnRaceEnded += vehicle => ended = true;

        race.StartRace();
        Assert.Equal(750f, first.RaceStats.GetDistToEndOfRace(), 3);
        Assert.Equal(0, second.RaceStats.GetRank());
        Assert.Equal(1, first.RaceStats.GetRank());

        race.CrossStartLine(first);
        Assert.Equal(1, first.RaceStats.GetNbLapCompleted());
        for (int lap = 0; lap < 2; lap++)
        {
            race.CrossCheckPoint(first, 0);
            race.CrossStartLine(first);
        }

        Assert.Equal(new[] { 1, 2 }, laps);
        Assert.True(ended);
        Assert.True(first.RaceStats.IsRaceEnded());
        Assert.Equal(0, first.RaceStats.GetRank());
        Engine.RunFrames(1);
        Assert.Equal(1, second.RaceStats.GetRank());
        Assert.False(second.RaceStats.IsRaceEnded());
    }

    [Fact]
    public void AnAttackBoostSpinsTheKartItHitsAndTheHitKartIsPushedForward()
    {
        BuildManagers();
        Driver attacker = BuildDriver(0, false, Vector3.zero);
        Driver victim = BuildDriver(1, true, new Vector3(0f, 0f, 2f));
        attacker.Kart.Boost(1f, 2f, 1f, 1, true, false);

        Collide(attacker, victim, new Vector3(0f, 0f, 10f));

        Assert.True(IsSpinning(victim));
        Assert.False(victim.IsControlActive);
        Assert.False(IsSpinning(attacker));
        // Forward impulse 5, scaled by 0.03 x the relative speed 10.
        Assert.Equal(1.5f, victim.Kart.GetVehiclePhysic().GetVehicleBody().velocity.z, 3);
        Assert.Equal(100f, attacker.Kart.GetVehiclePhysic().YawDamping);
    }

    [Fact]
    public void KartsOfTheSameStrengthOnlyPushAndAPerfumedKartIsNotTheOneHit()
    {
        BuildManagers();
        Driver attacker = BuildDriver(0, false, Vector3.zero);
        Driver victim = BuildDriver(1, true, new Vector3(0f, 0f, 2f));

        Collide(attacker, victim, new Vector3(0f, 0f, 10f));
        Assert.False(IsSpinning(victim));
        // Same-strength impulse 1, scaled by 0.03 x 10.
        Assert.Equal(0.3f, victim.Kart.GetVehiclePhysic().GetVehicleBody().velocity.z, 3);

        victim.Kart.GetBonusMgr().GetBonusEffectMgr().ActivateBonusEffect(EBonusEffect.BONUSEFFECT_ATTRACTED);
        Engine.RunFrames(20);
        Collide(attacker, victim, new Vector3(0f, 0f, 10f));
        Assert.False(IsSpinning(victim));
        Assert.Equal(0.3f, victim.Kart.GetVehiclePhysic().GetVehicleBody().velocity.z, 3);
        Collide(victim, attacker, new Vector3(0f, 0f, -10f));
        Assert.True(IsSpinning(attacker));
    }

    [Fact]
    public void ABlinkingKartIgnoresCollisionsUntilItsTimeIsOverAndNoKartTouchesIt()
    {
        BuildManagers();
        Driver blinking = BuildDriver(0, false, Vector3.zero);
        Driver other = BuildDriver(1, true, new Vector3(0f, 0f, 2f));
        other.Kart.Boost(1f, 10f, 1f, 1, true, false);

        blinking.ActivateBlinkingInvulnerability();
        Assert.True(blinking.IsInvulnerable);
        Assert.Equal(LayerMask.NameToLayer("VehicleNoColl"), blinking.gameObject.layer);
        Assert.True(blinking.Kart.FxMgr.IsBlinking);
        Collide(other, blinking, new Vector3(0f, 0f, 10f));
        Assert.False(IsSpinning(blinking));

        // Past its second, it stays invulnerable while the other kart is within two radii.
        Engine.RunFrames(90);
        Assert.True(blinking.IsInvulnerable);
        ((RcKinematicPhysic)other.Kart.GetVehiclePhysic()).Teleport(new Vector3(0f, 0f, 10f), Quaternion.identity);
        Engine.RunFrames(2);
        Assert.False(blinking.IsInvulnerable);
        Assert.False(blinking.Kart.FxMgr.IsBlinking);
        Collide(other, blinking, new Vector3(0f, 0f, 10f));
        Assert.True(IsSpinning(blinking));
    }

    [Fact]
    public void AKartThatTouchesADeathColliderRespawnsWhereItLastPassedACheckpoint()
    {
        BuildManagers();
        RcRace race = new GameObject("Race").AddComponent<RcRace>();
        Driver driver = BuildDriver(0, false, new Vector3(5f, 0f, 0f));
        RcKinematicPhysic physic = (RcKinematicPhysic)driver.Kart.GetVehiclePhysic();
        Set(physic, "m_deathMask", (LayerMask)(1 << LayerMask.NameToLayer("Water")));
        race.StartRace();
        physic.Teleport(new Vector3(5f, 0f, 40f), Quaternion.identity);
        race.CrossCheckPoint(driver.Kart, 0);
        physic.Teleport(new Vector3(30f, -20f, 60f), Quaternion.identity);
        physic.GetVehicleBody().velocity = new Vector3(0f, -10f, 5f);
        GameObject water = new GameObject("Water");
        water.layer = LayerMask.NameToLayer("Water");

        driver.SendMessage("OnCollisionEnter", new Collision(water.AddComponent<Collider>(), Vector3.zero, new ContactPoint()));
        Engine.RunFrames(1);

        Assert.Equal(new Vector3(5f, 0f, 40f), driver.Kart.transform.position);
        Assert.Equal(Vector3.zero, physic.GetVehicleBody().velocity);
    }

    [Fact]
    public void AnAiDriverIsCreatedForEachFreeSlotAtTheLevelOfTheDifficulty()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<GkNetMgr>();
        GameConfigurator configurator = managers.AddComponent<GameConfigurator>();
        configurator.NbLocalPlayers = 2;
        configurator.Difficulty = Difficulty.HARD;
        LoadGameData();
        SingleRaceGameMode mode = new GameObject("GameMode").AddComponent<SingleRaceGameMode>();
        Engine.RunFrames(1);

        List<Driver> ais = new List<Driver>(mode.Drivers.Values).FindAll(driver => driver.IsAi);
        Assert.Equal(8, mode.Drivers.Count);
        Assert.Equal(6, ais.Count);
        Assert.Equal(6, mode.AIManager.AIs.Count);
        HashSet<int> indices = new HashSet<int>();
        foreach (Driver ai in ais)
        {
            Assert.Equal(RcVehicle.ControlType.AI, ai.Kart.GetControlType());
            int index = ai.GetComponent<RcVirtualController>().AIIndex;
            Assert.True(indices.Add(index));
            Assert.Equal(E_AILevel.GOOD, mode.AIManager.AIs[index].Level);
        }
    }
}
