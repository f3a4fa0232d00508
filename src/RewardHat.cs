/*
 * Hat version of RewardCustom. It shows every listed hat, or unlocks each one with its matching
 * rarity, depending on State.
 */
using UnityEngine;
using Galnovo;
using System.Xml.Serialization;
using System;

[Serializable]
public class RewardHat : RewardRandomBase
{
    protected override void GetReward()
    {
        // Only the first hat's saved state decides whether the whole list is shown, and an empty
        // Items list throws here.
        if (State == UnlockableItemSate.NEWLOCKED && (int)Singleton<GameSaveManager>.Instance.GetHatState(Items[0]) == 0)
        {
            foreach (string hat in Items)
            {
                Singleton<RewardManager>.Instance.ShowHat(hat);
            }
        }
        else if (State == UnlockableItemSate.NEWUNLOCKED)
        {
            for (int i = 0; i < Items.Count; ++i)
            {
                // Rarities is read at the same index, so it needs at least as many entries as
                // Items.
                Singleton<RewardManager>.Instance.UnlockHat(Items[i], Rarities[i]);
            }
        }
    }
}
