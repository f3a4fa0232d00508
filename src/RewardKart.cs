/*
 * Unlocks the kart for the configured ECharacter value only when its saved state is LOCKED.
 */
using UnityEngine;
using Galnovo;
using System.Xml.Serialization;

[System.Serializable]
public class RewardKart : RewardUnlockableItem
{
    public ECharacter Kart;

    protected override void GetReward()
    {

        if(Singleton<GameSaveManager>.Instance.GetKartState(Kart) == UnlockableItemSate.LOCKED)
        {
            Singleton<RewardManager>.Instance.UnlockKart(Kart);
        }
    }
}
