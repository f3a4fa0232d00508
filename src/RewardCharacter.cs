/*
 * Unlocks the configured character through RewardManager only when its saved state has numeric
 * value 0. Any other state leaves it untouched.
 */
using UnityEngine;
using Galnovo;
using System;
using System.Xml.Serialization;

[Serializable]
public class RewardCharacter : RewardBase
{    
    public ECharacter Character;

    protected override void GetReward()
    {
        UnlockableItemSate itemState = Singleton<GameSaveManager>.Instance.GetCharacterState(Character);

        if ((int)itemState == 0)
        {
            Singleton<RewardManager>.Instance.UnlockCharacter(Character);
        }
    }
}
