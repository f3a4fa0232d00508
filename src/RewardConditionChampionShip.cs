/*
 * Met when the best rank for a championship and difficulty is at or better than Rank. The saved
 * rank is merged with the live race rank when that championship is the one being played.
 */
using UnityEngine;
using Galnovo;
using System.Xml.Serialization;

public class RewardConditionChampionShip : RewardConditionBase
{
    public string ChampionShip;
    public Difficulty Difficulty;
    public int Rank;

    public override bool CanGiveReward()
    {
        int savedBestRank = Singleton<GameSaveManager>.Instance.GetRank(ChampionShip, Difficulty);

        // Only the championship and difficulty being played right now add the live rank, and only
        // if it is lower than the saved one or none is saved (-1).
        if (ChampionShip.Equals(Singleton<GameConfigurator>.Instance.ChampionShipData.name) && Difficulty == Singleton<GameConfigurator>.Instance.Difficulty)
        {
            int tempRank = Singleton<RewardManager>.Instance.PlayerRank;
            if (savedBestRank == -1 || tempRank < savedBestRank)
                savedBestRank = tempRank;
        }

        // A negative rank means there is no result. For example, no saved rank, a live rank of 2
        // and a Rank of 3 gives 2, which is within 3, so the result is true.
        return (savedBestRank >= 0 && !(savedBestRank > Rank));
    }
}
