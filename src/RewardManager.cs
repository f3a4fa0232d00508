using System.Collections.Generic;
using Galnovo;

/// <summary>
/// At the end of a race, gives every reward of the game data (PlayerGameEntities.RewardList) whose
/// conditions hold: unlocks go into the save, and each shown or unlocked item is queued for the
/// rewards screen.
/// </summary>
public class RewardManager : Singleton<RewardManager>
{
    private enum ERewardType
    {
        CHARACTER,
        KART,
        HAT,
        CUSTOM,
        CHAMPIONSHIP,
        PUZZLE_PIECE
    }

    private class RewardToShow
    {
        public ERewardType Type;
        public string Item;
        public ERarity Rarity;
        public bool Unlocked;
    }

    private readonly List<RewardToShow> m_rewardsToShow = new List<RewardToShow>();
    private readonly List<string> m_shownChampionShips = new List<string>();
    private readonly List<string> m_puzzlePieces = new List<string>();
    private bool m_canUnlockPuzzlePieces;
    private bool m_rewardEarned;

    /// <summary>
    /// The rank (0 is first) of the local player in the race or championship just ended.
    /// </summary>
    public int PlayerRank { get; private set; }

    public E_TimeTrialMedal Medal { get; private set; }

    public void CanUnlockPuzzlePieces(bool canUnlock)
    {
        m_canUnlockPuzzlePieces = canUnlock;
    }

    /// <summary>
    /// Records the result (best championship rank, best medal and time in time trial), gives the
    /// rewards whose conditions hold and the puzzle pieces taken on the track, and tells whether
    /// anything was earned, so the caller saves. Rewards are given before the result is recorded:
    /// a time-trial condition holds only on the run that first reaches its medal. Time is in
    /// milliseconds; coins and score are not rewarded.
    /// </summary>
    public bool EarnReward(string track, int rank, E_TimeTrialMedal medal, float time, int coins, int score)
    {
        GameSaveManager saveManager = Singleton<GameSaveManager>.Instance;
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;

        PlayerRank = rank;
        Medal = medal;
        m_rewardEarned = false;
        m_shownChampionShips.Clear();

        if (m_canUnlockPuzzlePieces)
        {
            foreach (string pieceId in m_puzzlePieces)
            {
                if (!saveManager.IsPuzzlePieceUnlocked(pieceId))
                {
                    saveManager.UnlockPuzzlePiece(pieceId, false);
                }
                m_rewardEarned = true;
            }
        }
        m_puzzlePieces.Clear();
        m_canUnlockPuzzlePieces = false;

        if (PlayerGameEntities.RewardList != null)
        {
            foreach (RewardBase reward in PlayerGameEntities.RewardList)
            {
                if (reward != null)
                {
                    reward.GiveReward();
                }
            }
        }

        if (configurator.GameModeType == E_GameModeType.CHAMPIONSHIP && configurator.ChampionShipData != null)
        {
            string championShip = configurator.ChampionShipData.name;
            int savedRank = saveManager.GetRank(championShip, configurator.Difficulty);
            if (savedRank == -1 || rank < savedRank)
            {
                saveManager.SetRank(championShip, configurator.Difficulty, rank, false);
                m_rewardEarned = true;
            }
        }
        else if (configurator.GameModeType == E_GameModeType.TIME_TRIAL)
        {
            if (medal > saveManager.GetMedal(track, false))
            {
                saveManager.SetMedal(track, medal, false);
                m_rewardEarned = true;
            }
            int record = int.MaxValue;
            saveManager.GetTimeTrialRecord(track, ref record);
            if (time > 0f && (int)time < record)
            {
                saveManager.SetTimeTrialRecord(track, (int)time, false);
                m_rewardEarned = true;
            }
        }

        return m_rewardEarned;
    }

    public void ShowChampionShip(string championShip, Difficulty difficulty)
    {
        Singleton<GameSaveManager>.Instance.SetChampionShipState(championShip, difficulty, UnlockableItemSate.NEWLOCKED, false);
        m_shownChampionShips.Add(championShip + "_" + difficulty);
        Queue(ERewardType.CHAMPIONSHIP, championShip, ERarity.Common, false);
    }

    /// <summary>
    /// True for a championship shown by a reward of the current EarnReward.
    /// </summary>
    public bool ContainsShownChampionShip(string championShip, Difficulty difficulty)
    {
        return m_shownChampionShips.Contains(championShip + "_" + difficulty);
    }

    public void UnlockChampionShip(string championShip, Difficulty difficulty)
    {
        Singleton<GameSaveManager>.Instance.SetChampionShipState(championShip, difficulty, UnlockableItemSate.NEWUNLOCKED, false);
        Queue(ERewardType.CHAMPIONSHIP, championShip, ERarity.Common, true);
    }

    public void UnlockCharacter(ECharacter character)
    {
        Singleton<GameSaveManager>.Instance.SetCharacterState(character, UnlockableItemSate.NEWUNLOCKED, false);
        Queue(ERewardType.CHARACTER, character.ToString(), ERarity.Common, true);
    }

    public void UnlockKart(ECharacter kart)
    {
        Singleton<GameSaveManager>.Instance.SetKartState(kart, UnlockableItemSate.NEWUNLOCKED, false);
        Queue(ERewardType.KART, kart.ToString(), ERarity.Common, true);
    }

    public void ShowHat(string hat)
    {
        Singleton<GameSaveManager>.Instance.SetHatState(hat, EUnlockableState.NEW_LOCKED, false);
        Queue(ERewardType.HAT, hat, ERarity.Common, false);
    }

    public void UnlockHat(string hat, ERarity rarity)
    {
        Singleton<GameSaveManager>.Instance.SetHatState(hat, EUnlockableState.BRAND_NEW, false);
        Queue(ERewardType.HAT, hat, rarity, true);
    }

    public void ShowCustom(string custom)
    {
        Singleton<GameSaveManager>.Instance.SetCustomState(custom, EUnlockableState.NEW_LOCKED, false);
        Queue(ERewardType.CUSTOM, custom, ERarity.Common, false);
    }

    public void UnlockCustom(string custom, ERarity rarity)
    {
        Singleton<GameSaveManager>.Instance.SetCustomState(custom, EUnlockableState.BRAND_NEW, false);
        Queue(ERewardType.CUSTOM, custom, rarity, true);
    }

    /// <summary>
    /// A puzzle piece taken on the current track: written into the save by the next EarnReward when
    /// the race allowed it (CanUnlockPuzzlePieces).
    /// </summary>
    public void UnlockPuzzlePiece(int index)
    {
        m_puzzlePieces.Add(Singleton<GameConfigurator>.Instance.StartScene + "_" + index);
        Queue(ERewardType.PUZZLE_PIECE, index.ToString(), ERarity.Common, true);
    }

    /// <summary>
    /// Takes the next queued reward for the rewards screen; false when none is left.
    /// </summary>
    public bool NextRewardToShow(out MenuHDRewards.RewardUIElement reward)
    {
        reward = new MenuHDRewards.RewardUIElement();
        if (m_rewardsToShow.Count == 0)
        {
            return false;
        }
        RewardToShow next = m_rewardsToShow[0];
        m_rewardsToShow.RemoveAt(0);
        reward.name = next.Item;
        reward.description = next.Type.ToString();
        reward.congratsMessage = Localization.instance.Get(next.Unlocked ? "HUD_REWARD_UNLOCKED" : "HUD_REWARD_NEW");
        if (next.Type == ERewardType.PUZZLE_PIECE)
        {
            reward.sprite = UISprites.PuzzlePieceIcon;
        }
        else if (next.Type == ERewardType.CHARACTER)
        {
            reward.sprite = PlayerGameEntities.CharacterList.Find(carac => carac.Owner.ToString() == next.Item).SpriteIcon;
        }
        else if (next.Type == ERewardType.KART)
        {
            reward.sprite = PlayerGameEntities.KartList.Find(carac => carac.Owner.ToString() == next.Item).SpriteIcon;
        }
        else if (next.Type == ERewardType.CHAMPIONSHIP)
        {
            reward.sprite = PlayerGameEntities.ChampionShipDataList.Find(data => data.name == next.Item).Sprites[0];
        }
        else if (next.Type == ERewardType.HAT)
        {
            reward.sprite = UISprites.HatIcons[next.Item];
            reward.raritySprite = UISprites.HatRarityIcons[(int)next.Rarity];
        }
        else if (next.Type == ERewardType.CUSTOM)
        {
            reward.sprite = UISprites.KartCustomIcons[next.Item];
            reward.raritySprite = UISprites.CustomRarityIcons[(int)next.Rarity];
        }
        return true;
    }

    private void Queue(ERewardType type, string item, ERarity rarity, bool unlocked)
    {
        m_rewardsToShow.Add(new RewardToShow { Type = type, Item = item, Rarity = rarity, Unlocked = unlocked });
        m_rewardEarned = true;
    }
}
