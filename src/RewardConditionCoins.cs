/*
 * Condition with a CollectedCoins target. CanGiveReward always returns false.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RewardConditionCoins : RewardConditionBase
{
    public int CollectedCoins;

    public override bool CanGiveReward()
    {
        return false;
    }

}
