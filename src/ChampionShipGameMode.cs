using Galnovo;

/// <summary>
/// A race of a championship: the points add up over its tracks, and its rewards are earned at its
/// last race with the championship position.
/// </summary>
public class ChampionShipGameMode : SingleRaceGameMode
{
    public override void FillResults()
    {
        base.FillResults();
        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        if (configurator.CurrentTrackIndex == configurator.ChampionShipData.Tracks.Length - 1)
        {
            int rank = ((ChampionShipScoreData)configurator.RankingManager.GetScoreData(GetLocalHumanDriver(0).Id)).ChampionshipPosition;
            if (Singleton<RewardManager>.Instance.EarnReward(configurator.StartScene, rank, E_TimeTrialMedal.None, 0f, 0, 0))
            {
                Singleton<GameSaveManager>.Instance.Save();
            }
        }
    }
}
