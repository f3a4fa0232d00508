/*
 * Reward with a coin Quantity field. Its GetReward takes no action.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RewardCoins : RewardBase
{
    public int Quantity;

    protected override void GetReward()
    {
    }
}
