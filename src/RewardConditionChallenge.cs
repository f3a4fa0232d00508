/*
 * Condition with a Difficulty field. CanGiveReward always returns false.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RewardConditionChallenge : RewardConditionBase
{
    public Difficulty Difficulty;

    public override bool CanGiveReward()
    {
        return false;
    }
}
