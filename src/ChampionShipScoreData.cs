/// <summary>
/// One driver's race score and championship total.
/// </summary>
public class ChampionShipScoreData : RaceScoreData
{
    public ChampionShipScoreData(int driverId, bool isAI) : base(driverId, isAI)
    {
    }

    public int ChampionshipScore { get; set; }

    public int PreviousChampionshipScore { get; set; }

    public int ChampionshipPosition { get; set; }
}
