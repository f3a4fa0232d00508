/*
 * Single-race ending: adds reward saving and the end-of-race sound, and ranks results by position.
 */
using UnityEngine;
using Galnovo;

public class SingleRaceGameMode : CommonRaceGameMode
{
    protected override void OnLocalHumanDriverRaceEnded(RcVehicle pVehicle)
    {
        base.OnLocalHumanDriverRaceEnded(pVehicle);

        int nRank = pVehicle.RaceStats.GetRank();
        // save if a reward was earned
        if (!(this is ChampionShipGameMode) && Singleton<RewardManager>.Instance.EarnReward(Singleton<GameConfigurator>.Instance.StartScene, nRank, E_TimeTrialMedal.None, 0f, 0, 0))
        {
            Singleton<GameSaveManager>.Instance.Save();
        }

        // The winning sound plays only for rank 0.
        PlayEndOfRaceSound(nRank == 0);
    }

    public override void FillResults()
    {
        // Ranks by position, not by score, before the base fills the results.
        ComputePlayersRank(false, true);
        base.FillResults();
    }
}
