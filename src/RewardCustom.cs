/*
 * Shows or unlocks a list of kart customs, depending on State.
 */
using UnityEngine;
using Galnovo;
using System.Xml.Serialization;

public class RewardCustom : RewardRandomBase
{
    protected override void GetReward()
    {
        // Items[0] stands for the whole list. Showing happens only if that item's saved state has
        // numeric value 0, and an empty Items list throws here.
        if(State == UnlockableItemSate.NEWLOCKED && (int)Singleton<GameSaveManager>.Instance.GetCustomState(Items[0]) == 0)
        {
            foreach(string custom in Items)
            {
                Singleton<RewardManager>.Instance.ShowCustom(custom);
            }
        }
        else if (State == UnlockableItemSate.NEWUNLOCKED)
        {
            // Pairs each item with the rarity at the same index, so Rarities needs at least as
            // many entries as Items.
            for (int i = 0; i < Items.Count; ++i)
            {
                Singleton<RewardManager>.Instance.UnlockCustom(Items[i], Rarities[i]);
            }
        }    
    }
}
