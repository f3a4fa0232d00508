using UnityEngine;
using Galnovo;
using System.Xml.Serialization;

public class RewardChampionShip : RewardUnlockableItem
{
    public string ChampionShip;
    public Difficulty Difficulty = Difficulty.NORMAL;

    /// <summary>
    /// If the saved state has numeric value 0 and this reward is set to NEWLOCKED, the championship
    /// is shown. If this reward is set to NEWUNLOCKED, it is unlocked when the saved state is
    /// NEWLOCKED or LOCKED, or when the reward manager already holds it as shown. Any other pairing
    /// does nothing.
    /// </summary>
    protected override void GetReward()
    {
        UnlockableItemSate itemState = Singleton<GameSaveManager>.Instance.GetChampionShipState(ChampionShip, Difficulty);

        if((int)itemState == 0 && State == UnlockableItemSate.NEWLOCKED)
        {
            Singleton<RewardManager>.Instance.ShowChampionShip(ChampionShip, Difficulty);
        }
        else if(State == UnlockableItemSate.NEWUNLOCKED)
        {
            if (itemState == UnlockableItemSate.NEWLOCKED || itemState == UnlockableItemSate.LOCKED || Singleton<RewardManager>.Instance.ContainsShownChampionShip(ChampionShip, Difficulty))
            {
                Singleton<RewardManager>.Instance.UnlockChampionShip(ChampionShip, Difficulty);
            }
        }
    }
}
