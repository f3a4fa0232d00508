/*
 * Checks that progress is saved to and read back from the Steam save file, and that rewards and
 * achievements are granted only when their conditions hold. Boot clears GameSave's static save,
 * builds the save, reward, Steam and achievement managers, then runs frames so the save is loaded;
 * a test that calls Engine.Reset and Boot again acts as a new start of the game. Rewards are built
 * as components on their own objects, with conditions added as further components, and handed to
 * the game through the RewardList property set by reflection. SavePath rebuilds the save file's
 * name so tests can check, damage or remove the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Galnovo;
using Steamworks;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
    /// <summary>
    /// The managers made by Boot; a second Boot replaces them.
    /// </summary>
    private GameSaveManager m_save;
    private RewardManager m_rewards;
    private GameConfigurator m_configurator;

    // What the first scene holds for progress, then frames until GameSaveManager.Start has loaded
    // the save. GameSave keeps the loaded save in a static, which a new process starts without.
    private void Boot()
    {
        typeof(GameSave).GetField("m_gameSaveInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        new GameObject("SaveManager").AddComponent<SaveManagerSteam>();
        m_configurator = new GameObject("GameConfigurator").AddComponent<GameConfigurator>();
        m_save = new GameObject("GameSaveManager").AddComponent<GameSaveManager>();
        m_rewards = new GameObject("RewardManager").AddComponent<RewardManager>();
        GameObject steam = new GameObject("Steam");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<AchievementManagerSteam>();
        // Gives the checker its achievement list by setting its private m_achievements field.
        Set(new GameObject("GkAchievementChecker").AddComponent<GkAchievementChecker>(), "m_achievements", Program.Achievements());
        Engine.RunFrames(3);
    }

    private string SavePath()
    {
        string id = SteamUser.GetSteamID().ToString();
        // The file name is the Base64 of the Steam ID followed by the Base64 of "progression", the
        // same save name GameSave.Delete takes below.
        return Path.Combine(Application.persistentDataPath, Convert.ToBase64String(Encoding.UTF8.GetBytes(id)) + Convert.ToBase64String(Encoding.UTF8.GetBytes("progression")));
    }

    private static void SetRewards(params RewardBase[] rewards)
    {
        // A new list, so the rewards of one test are not kept in an array the game could alter.
        typeof(PlayerGameEntities).GetProperty("RewardList").SetValue(null, new List<RewardBase>(rewards));
    }

    internal static T Reward<T>(E_ConditionOperator op) where T : RewardBase
    {
        // Each reward gets its own object so its conditions can be added beside it, as
        // ChampionShipCondition does.
        GameObject gameObject = new GameObject(typeof(T).Name);
        T reward = gameObject.AddComponent<T>();
        reward.ConditionOperator = op;
        return reward;
    }

    internal static RewardConditionChampionShip ChampionShipCondition(RewardBase reward, string championShip, int rank)
    {
        RewardConditionChampionShip condition = reward.gameObject.AddComponent<RewardConditionChampionShip>();
        condition.ChampionShip = championShip;
        // NORMAL, matching the difficulty PlayChampionShip sets.
        condition.Difficulty = Difficulty.NORMAL;
        // The worst rank that still meets the condition, counted from 0: a finish at rank 1 meets
        // Rank 2 but not Rank 0, as both the operator test here and the championship podium test
        // expect.
        condition.Rank = rank;
        return condition;
    }

    private void PlayChampionShip(string name)
    {
        m_configurator.ChampionShipData = new GameObject(name).AddComponent<ChampionShipData>();
        // The current championship and difficulty, which EarnReward checks the championship
        // conditions against.
        m_configurator.Difficulty = Difficulty.NORMAL;
    }

    [Fact]
    public void ProgressIsSavedAndReadBackFromDiskAtTheNextStart()
    {
        Boot();
        Assert.False(m_save.IsPuzzlePieceUnlocked("Track1_0"));
        m_save.SetMedal("Track1", E_TimeTrialMedal.Gold, false);
        m_save.UnlockPuzzlePiece("Track1_0", true);
        // Frames for the save to be written before the file is checked.
        Engine.RunFrames(2);
        Assert.True(File.Exists(SavePath()));

        // Tears the scene down; the next Boot must find the progress in the file alone.
        Engine.Reset();
        Boot();

        Assert.True(m_save.IsPuzzlePieceUnlocked("Track1_0"));
        Assert.Equal(E_TimeTrialMedal.Gold, m_save.GetMedal("Track1", false));

        SaveManager.BaseResponse.ReturnCodeEnum? deleted = null;
        GameSave.Delete("progression", code => deleted = code);
        // Checked right after Delete returns, so the callback must have run before that.
        Assert.Equal(SaveManager.BaseResponse.ReturnCodeEnum.Ok, deleted);
        Assert.False(File.Exists(SavePath()));
    }

    [Fact]
    public void ChampionShipRewardIsGivenOnlyWhenTheRankIsReached()
    {
        Boot();
        PlayChampionShip("Cup1");
        RewardCharacter won = Reward<RewardCharacter>(E_ConditionOperator.AND);
        won.Character = ECharacter.JON;
        // Met by the rank of 0 passed to EarnReward below, while notWon asks for Cup2, which is
        // not being played.
        ChampionShipCondition(won, "Cup1", 0);
        RewardKart notWon = Reward<RewardKart>(E_ConditionOperator.AND);
        notWon.Kart = ECharacter.JON;
        ChampionShipCondition(notWon, "Cup2", 0);
        SetRewards(won, notWon);

        Assert.True(m_rewards.EarnReward("Track1", 0, E_TimeTrialMedal.None, 0f, 0, 0));

        Assert.Equal(UnlockableItemSate.NEWUNLOCKED, m_save.GetCharacterState(ECharacter.JON));
        Assert.Equal(UnlockableItemSate.LOCKED, m_save.GetKartState(ECharacter.JON));
    }

    [Fact]
    public void TimeTrialRewardIsGivenOnTheRunThatFirstReachesTheMedal()
    {
        Boot();
        m_configurator.GameModeType = E_GameModeType.TIME_TRIAL;
        RewardHat silver = Reward<RewardHat>(E_ConditionOperator.AND);
        silver.State = UnlockableItemSate.NEWUNLOCKED;
        silver.Items.Add("Hat_Silver");
        silver.Rarities.Add(ERarity.Rare);
        RewardConditionTimeTrial silverCondition = silver.gameObject.AddComponent<RewardConditionTimeTrial>();
        silverCondition.Track = "Track1";
        silverCondition.Medal = E_TimeTrialMedal.Silver;
        RewardCustom platinium = Reward<RewardCustom>(E_ConditionOperator.AND);
        platinium.State = UnlockableItemSate.NEWUNLOCKED;
        platinium.Items.Add("Paint_Platinium");
        platinium.Rarities.Add(ERarity.Unique);
        RewardConditionTimeTrial platiniumCondition = platinium.gameObject.AddComponent<RewardConditionTimeTrial>();
        platiniumCondition.Track = "Track1";
        platiniumCondition.Medal = E_TimeTrialMedal.Platinium;
        SetRewards(silver, platinium);

        // A gold run of 61000 reaches silver but not platinium, so only the hat is given, and the
        // run is kept as the record.
        Assert.True(m_rewards.EarnReward("Track1", 0, E_TimeTrialMedal.Gold, 61000f, 0, 0));

        Assert.Equal(EUnlockableState.BRAND_NEW, m_save.GetHatState("Hat_Silver"));
        Assert.Equal(EUnlockableState.LOCKED, m_save.GetCustomState("Paint_Platinium"));
        int record = 0;
        m_save.GetTimeTrialRecord("Track1", ref record);
        Assert.Equal(61000, record);

        // The hat is marked as seen; if it were given again it would go back to BRAND_NEW.
        m_save.SetHatState("Hat_Silver", EUnlockableState.UNLOCKED, false);
        // A slower gold run reaches silver again, yet nothing is given, because the medal was
        // already reached before.
        Assert.False(m_rewards.EarnReward("Track1", 0, E_TimeTrialMedal.Gold, 62000f, 0, 0));
        Assert.Equal(EUnlockableState.UNLOCKED, m_save.GetHatState("Hat_Silver"));
    }

    [Theory]
    [InlineData(E_ConditionOperator.AND, UnlockableItemSate.LOCKED)]
    [InlineData(E_ConditionOperator.OR, UnlockableItemSate.NEWLOCKED)]
    public void CombinedConditionsFollowTheirOperator(E_ConditionOperator op, UnlockableItemSate expected)
    {
        Boot();
        PlayChampionShip("Cup1");
        RewardChampionShip reward = Reward<RewardChampionShip>(op);
        reward.ChampionShip = "Cup2";
        reward.State = UnlockableItemSate.NEWLOCKED;
        ChampionShipCondition(reward, "Cup1", 2);
        // A coins condition with its default values; the expected states show it is not met here.
        reward.gameObject.AddComponent<RewardConditionCoins>();
        SetRewards(reward);

        // Rank 1 meets the championship condition's Rank 2; with AND the unmet coins condition
        // keeps Cup2 LOCKED, with OR the championship condition alone gives NEWLOCKED.
        m_rewards.EarnReward("Track1", 1, E_TimeTrialMedal.None, 0f, 0, 0);

        Assert.Equal(expected, m_save.GetChampionShipState("Cup2", Difficulty.NORMAL));
        // The championship is listed as shown only when the reward was given.
        Assert.Equal(op == E_ConditionOperator.OR, m_rewards.ContainsShownChampionShip("Cup2", Difficulty.NORMAL));
    }

    [Fact]
    public void CheckerUnlocksTheAchievementOnceInTheSaveAndOnSteam()
    {
        Boot();

        Assert.True(GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT14));
        // The second call returns false because the achievement is already unlocked.
        Assert.False(GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT14));

        bool achieved;
        // The identifier Steam knows this achievement by.
        SteamUserStats.GetAchievement("ACH_13", out achieved);
        Assert.True(achieved);
        Assert.True(m_save.GetAchievementUnlock(AllAchievements.ACHIEVEMENT14));
        // An achievement with its own rule stays locked while the rule fails.
        Assert.False(GkAchievementChecker.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT04));
    }

    [Fact]
    public void DamagedSaveIsDeletedAndTheGameStartsFromAnEmptySave()
    {
        // Written before Boot, so loading finds a file it cannot read.
        File.WriteAllText(SavePath(), "not a save line\n");

        Boot();

        Assert.False(File.Exists(SavePath()));
        // -1 is the rank of a championship never finished, as in an empty save.
        Assert.Equal(-1, m_save.GetRank("Cup1", Difficulty.NORMAL));
        Assert.False(m_save.IsPuzzlePieceUnlocked("Track1_0"));
    }

    [Fact]
    public void SaveWhileLockedIsWrittenOnceUnlocked()
    {
        Boot();
        // While locked, changes are kept but not written.
        m_save.LockSave();
        m_save.UnlockPuzzlePiece("Track1_2", true);
        Engine.RunFrames(2);
        Assert.False(File.Exists(SavePath()));

        // Unlocking writes the change held since LockSave.
        m_save.UnlockSave();
        Engine.RunFrames(2);

        Assert.True(File.Exists(SavePath()));
        // The save holds the piece under the key pp_Track1_2, written Base64 encoded.
        Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("pp_Track1_2")), File.ReadAllText(SavePath()));
    }
}
