/*
 * Base for the conditions that RewardBase gathers from its own GameObject. Each subclass answers
 * CanGiveReward.
 */
using UnityEngine;
using System.Xml.Serialization;

public abstract class RewardConditionBase : MonoBehaviour
{
    public abstract bool CanGiveReward();

}
