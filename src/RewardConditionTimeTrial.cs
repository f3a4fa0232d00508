/*
 * Time trial condition for one track and target medal.
 */
using UnityEngine;
using Galnovo;
using System.Xml.Serialization;

public class RewardConditionTimeTrial : RewardConditionBase
{
    public string Track;
    public E_TimeTrialMedal Medal;

    public override bool CanGiveReward()
    {
        E_TimeTrialMedal savedMedal = Singleton<GameSaveManager>.Instance.GetMedal(Track, false);
        E_TimeTrialMedal tempMedal = Singleton<RewardManager>.Instance.Medal;

        // Compares enum values. It is true only when the saved medal is below the target and the
        // current medal is at or above it, so it passes on the run that first reaches the medal.
        return ((int)savedMedal < (int)Medal && !((int)tempMedal < (int)Medal));
    }
}
