/// <summary>
/// One driver's place and points in the current race.
/// </summary>
public class RaceScoreData
{
    public RaceScoreData(int driverId, bool isAI)
    {
        DriverId = driverId;
        IsAI = isAI;
    }

    public int DriverId { get; private set; }

    public bool IsAI { get; set; }

    public int Rank { get; set; }

    public int RaceScore { get; set; }

    public int PreviousRaceScore { get; set; }
}
