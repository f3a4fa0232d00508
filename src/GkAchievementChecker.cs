/*
 * Decides whether a given achievement has just been earned and, if so, records it in the save data
 * and reports it to the platform achievement manager. CheckUnlock first skips achievements already
 * saved as unlocked, then sends a few achievements to collection checks (hats, customs, artwork
 * pieces, combinations) that read save state. All others go to a progress counter that grows by
 * one on every call. A true result goes through SetAchievementComplete, which stores the unlock
 * and reports it.
 */
using Galnovo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GkAchievementChecker : Singleton<GkAchievementChecker>
{
    [SerializeField]
    private AchievementList m_achievements = new AchievementList();

    [Serializable]
    private class AchievementList : EnumArray<AllAchievements, Achievement> { }

    private const string SAVE_TYPE = "progession";
    private const string PUZZLE_PIECE = "pp_";

    private const int HAT_COUNT = 16;
    private const int CUSTOM_COUNT = 8;

    /// <summary>
    /// Returns true only on the call that completes the achievement; once the save marks it
    /// unlocked, later calls return false right away.
    /// </summary>
    public bool CheckUnlock(AllAchievements achievement)
    {
        if (GameSaveManager.Instance.GetAchievementUnlock(achievement))
        {
            return false;
        }

        bool unlockedAchievement = false;

        switch (achievement)
        {
            case AllAchievements.ACHIEVEMENT01:
                unlockedAchievement = CheckAllGoldenHats();
                break;
            case AllAchievements.ACHIEVEMENT02:
                unlockedAchievement = CheckAllGoldenCustoms();
                break;
            case AllAchievements.ACHIEVEMENT05:
                unlockedAchievement = CheckAllHats();
                break;
            case AllAchievements.ACHIEVEMENT07:
                unlockedAchievement = CheckAllCustoms();
                break;
            case AllAchievements.ACHIEVEMENT09:
                unlockedAchievement = CheckFirstArtwork();
                break;
            case AllAchievements.ACHIEVEMENT04:
                unlockedAchievement = CheckFirstPerfectCombination();
                break;
            default:
                // Every call that reaches this branch adds one step, so it should be made once per
                // qualifying event.
                unlockedAchievement = CheckSingleProgression(achievement);
                break;
        }

        if (unlockedAchievement)
        {
            SetAchievementComplete(achievement);
            return true;
        }

        return false;
    }

    private void SetAchievementComplete(AllAchievements achievement)
    {
        GameSaveManager.Instance.SetAchievementUnlock(achievement, true, false);

        if (Singleton<AchievementManager>.Instance)
        {
            // The platform id is "ACH_" plus the enum's integer value, so a value of 3 gives
            // "ACH_3"; the unlock is credited to player 0's id and not reported when no manager
            // instance exists.
            Singleton<AchievementManager>.Instance.UnlockAchievement("ACH_" + (int)achievement, GameConfigurator.Instance.GetPlayerConfig(0).PlayerId);
        }
    }

    private bool CheckSingleProgression(AllAchievements achievement)
    {
        GameSaveManager.Instance.SetAchievementProgression(achievement, GameSaveManager.Instance.GetAchievementProgression(achievement) + 1, false);

        // With TotalProgression 5, the fifth call raises the stored count from 4 to 5 and unlocks.
        if (GameSaveManager.Instance.GetAchievementProgression(achievement) >= m_achievements[(int)achievement].TotalProgression)
        {
            GameSaveManager.Instance.SetAchievementUnlock(achievement, true, false);

            return true;
        }

        return false;
    }

    private bool CheckAllGoldenHats()
    {
        List<string> goldenHats = GameSaveManager.Instance.GetUnlockedHats(ERarity.Unique, false);

        return goldenHats.Count >= HAT_COUNT;
    }

    private bool CheckAllGoldenCustoms()
    {
        List<string> goldenClothes = GameSaveManager.Instance.GetUnlockedCustoms(ERarity.Unique, false);

        return goldenClothes.Count >= CUSTOM_COUNT;
    }

    /// <summary>
    /// Slot i counts as unlocked when the i-th hat of any of the first three rarities
    /// Enum.GetValues yields is at least BRAND_NEW, so every slot needs one owned variant. Each
    /// rarity list must hold at least HAT_COUNT entries or indexing throws.
    /// </summary>
    private bool CheckAllHats()
    {
        bool[] unlocked = new bool[HAT_COUNT];

        for (int rarityIndex = 0; rarityIndex < 3; ++rarityIndex)
        {
            List<string> hats = GkUtils.GetHats((ERarity)Enum.GetValues(typeof(ERarity)).GetValue(rarityIndex), false);

            for (int i = 0; i < HAT_COUNT; i++)
            {
                string hat = hats[i];

                if (GameSaveManager.Instance.GetHatState(hat) >= EUnlockableState.BRAND_NEW)
                {
                    unlocked[i] = true;
                }
            }
        }

        for (int i = 0; i < unlocked.Length; i++)
        {
            if (!unlocked[i])
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckAllCustoms()
    {
        bool[] unlocked = new bool[CUSTOM_COUNT];

        for (int rarityIndex = 0; rarityIndex < 3; ++rarityIndex)
        {
            List<string> customs = GkUtils.GetCustoms((ERarity)Enum.GetValues(typeof(ERarity)).GetValue(rarityIndex), false);

            // Each rarity list must hold at least CUSTOM_COUNT entries; slot i is met by any
            // rarity's i-th custom.
            for (int i = 0; i < unlocked.Length; i++)
            {
                string custom = customs[i];

                if (GameSaveManager.Instance.GetCustomState(custom) >= EUnlockableState.BRAND_NEW)
                {
                    unlocked[i] = true;
                }
            }
        }

        for (int i = 0; i < unlocked.Length; i++)
        {
            if (!unlocked[i])
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckFirstArtwork()
    {
        // True as soon as one track has all three pieces, named track id plus "_0", "_1" and "_2".
        foreach (string trackId in PlayerGameEntities.TrackList.Tracks)
        {
            bool unlocked = true;

            for (int pieceIndex = 0; pieceIndex < 3; pieceIndex++)
            {
                string pieceId = trackId + "_" + pieceIndex.ToString();
                // The && short-circuits, so once a piece is locked the remaining pieces of that
                // track are not queried.
                unlocked = unlocked && GameSaveManager.Instance.IsPuzzlePieceUnlocked(pieceId);
            }

            if (unlocked)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckFirstPerfectCombination()
    {
        // All eight combination indices 0 to 7 must already be used; the first unused one ends the
        // check.
        for (int i = 0; i < 8; ++i)
        {
            if (!GameSaveManager.Instance.IsCombinationAlreadyUsed(i))
            {
                return false;
            }
        }

        return true;
    }
}
