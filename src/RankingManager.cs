using System.Collections.Generic;

/// <summary>
/// The scores of every driver of the race or championship, and their order by race rank and by
/// championship total.
/// </summary>
public class RankingManager
{
    private readonly Dictionary<int, RaceScoreData> m_scores = new Dictionary<int, RaceScoreData>();
    private List<int> m_raceOrder = new List<int>();
    private List<int> m_championshipOrder = new List<int>();

    /// <summary>
    /// Forgets every driver: a new race or championship starts from zero.
    /// </summary>
    public void Reset()
    {
        m_scores.Clear();
        m_raceOrder.Clear();
        m_championshipOrder.Clear();
    }

    public void AddDriver(int driverId, bool isAI)
    {
        if (!m_scores.ContainsKey(driverId))
        {
            m_scores[driverId] = new ChampionShipScoreData(driverId, isAI);
            m_raceOrder.Add(driverId);
            m_championshipOrder.Add(driverId);
        }
        m_scores[driverId].IsAI = isAI;
    }

    public RaceScoreData GetScoreData(int driverId)
    {
        return m_scores[driverId];
    }

    /// <summary>
    /// The driver at that place of the race.
    /// </summary>
    public RaceScoreData GetRaceScoreData(int index)
    {
        return m_scores[m_raceOrder[index]];
    }

    /// <summary>
    /// The driver at that place of the championship.
    /// </summary>
    public ChampionShipScoreData GetChampionshipScoreData(int index)
    {
        return (ChampionShipScoreData)m_scores[m_championshipOrder[index]];
    }

    /// <summary>
    /// A race begins: the last race's points become the previous ones.
    /// </summary>
    public void StartRace()
    {
        foreach (ChampionShipScoreData data in m_scores.Values)
        {
            data.PreviousRaceScore = data.RaceScore;
            data.PreviousChampionshipScore = data.ChampionshipScore;
            data.RaceScore = 0;
        }
    }

    /// <summary>
    /// The race is run again: the points it gave are taken back.
    /// </summary>
    public void RestartRace()
    {
        foreach (ChampionShipScoreData data in m_scores.Values)
        {
            data.RaceScore = 0;
            data.ChampionshipScore = data.PreviousChampionshipScore;
        }
    }

    public void SetRank(int driverId, int rank)
    {
        m_scores[driverId].Rank = rank;
    }

    public void SetRaceScore(int driverId, int score)
    {
        ChampionShipScoreData data = (ChampionShipScoreData)m_scores[driverId];
        data.RaceScore = score;
        data.ChampionshipScore = data.PreviousChampionshipScore + score;
    }

    /// <summary>
    /// Orders the race by score or by rank and numbers the ranks from 0; with the championship,
    /// orders it by total too.
    /// </summary>
    public void ComputeRanks(bool withChampionship, bool compareScoreAndNotPosition)
    {
        m_raceOrder = Sort(new RaceScoreDataComparer(m_scores, compareScoreAndNotPosition));
        for (int i = 0; i < m_raceOrder.Count; i++)
        {
            m_scores[m_raceOrder[i]].Rank = i;
        }
        if (withChampionship)
        {
            m_championshipOrder = Sort(new ChampionShipScoreDataComparer(m_scores));
            for (int i = 0; i < m_championshipOrder.Count; i++)
            {
                ((ChampionShipScoreData)m_scores[m_championshipOrder[i]]).ChampionshipPosition = i;
            }
        }
    }

    // A stable insertion sort: equal drivers keep their order, and no id is compared with itself.
    private List<int> Sort(IComparer<int> comparer)
    {
        List<int> sorted = new List<int>();
        foreach (int id in m_scores.Keys)
        {
            int place = sorted.Count;
            while (place > 0 && comparer.Compare(id, sorted[place - 1]) < 0)
            {
                place--;
            }
            sorted.Insert(place, id);
        }
        return sorted;
    }
}
