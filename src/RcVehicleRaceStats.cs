/// <summary>
/// A vehicle's progress in the race: laps, distance to the finish, rank (0 is first) and whether
/// it has finished.
/// </summary>
public class RcVehicleRaceStats
{
    private int m_rank;
    private int m_nbLapCompleted;
    private float m_distToEndOfRace;
    private bool m_raceEnded;

    public int GetRank()
    {
        return m_rank;
    }

    public void SetRank(int rank)
    {
        m_rank = rank;
    }

    public bool IsRaceEnded()
    {
        return m_raceEnded;
    }

    public float GetDistToEndOfRace()
    {
        return m_distToEndOfRace;
    }

    public void SetDistToEndOfRace(float distance)
    {
        m_distToEndOfRace = distance;
    }

    public int GetNbLapCompleted()
    {
        return m_nbLapCompleted;
    }

    public void CompleteLap()
    {
        m_nbLapCompleted++;
    }

    public void Reset()
    {
        m_rank = 0;
        m_nbLapCompleted = 0;
        m_distToEndOfRace = 0f;
        m_raceEnded = false;
    }

    public void EndRace(int rank)
    {
        m_rank = rank;
        m_distToEndOfRace = 0f;
        m_raceEnded = true;
    }
}
