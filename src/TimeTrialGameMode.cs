using Galnovo;

/// <summary>
/// A race alone against the clock: no AI on the grid. The finish gives the medal the time earns,
/// and a new record goes into the save and onto the track's leaderboard.
/// </summary>
public class TimeTrialGameMode : CommonRaceGameMode
{
    public override int NbLocalAisToCreate
    {
        get { return 0; }
    }

    /// <summary>
    /// Raises medal to the best medal the local player's race time beats (a time equal to a
    /// medal's beats it), and gives that medal's time in milliseconds.
    /// </summary>
    public static void GetMedalBeaten(ref E_TimeTrialMedal medal, int localPlayer, out float medalTime)
    {
        int raceTime = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(localPlayer).Kart.RaceStats.GetRaceTime();
        TimeTrialConfig config = TimeTrialConfigsContainer.GetTimeToBeatFromTrack(Singleton<GameConfigurator>.Instance.StartScene);
        int[] medalTimes = { 0, config.Bronze, config.Silver, config.Gold, config.Platinium };
        for (E_TimeTrialMedal beaten = E_TimeTrialMedal.Bronze; beaten <= E_TimeTrialMedal.Platinium; beaten++)
        {
            if (beaten > medal && raceTime <= medalTimes[(int)beaten])
            {
                medal = beaten;
            }
        }
        medalTime = medalTimes[(int)medal];
    }

    protected override void OnLocalHumanDriverRaceEnded(RcVehicle pVehicle)
    {
        base.OnLocalHumanDriverRaceEnded(pVehicle);

        GameConfigurator configurator = Singleton<GameConfigurator>.Instance;
        int raceTime = pVehicle.RaceStats.GetRaceTime();
        int record = int.MaxValue;
        Singleton<GameSaveManager>.Instance.GetTimeTrialRecord(configurator.StartScene, ref record);

        E_TimeTrialMedal medal = E_TimeTrialMedal.None;
        float medalTime;
        GetMedalBeaten(ref medal, 0, out medalTime);
        if (Singleton<RewardManager>.Instance.EarnReward(configurator.StartScene, 0, medal, raceTime, 0, 0))
        {
            Singleton<GameSaveManager>.Instance.Save();
        }

        if (raceTime < record)
        {
            HUDInGameHD.TimeTrialResults.SetNewRecord();
            PlayerConfig player = configurator.GetPlayerConfig(0);
            // The leaderboard row keeps the character and the kart: LeaderboardTimeTrialInfo.UpdateCombination.
            uint combination = (uint)player.Character | ((uint)player.Kart << 8);
            GkLeaderboardManager.AddScore(configurator.ChampionShipData.Index, configurator.CurrentTrackIndex, raceTime, combination);
        }

        PlayEndOfRaceSound(medal != E_TimeTrialMedal.None);
    }
}
