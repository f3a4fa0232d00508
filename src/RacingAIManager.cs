using System.Collections.Generic;

/// <summary>
/// The race's AIs and the level each drives at.
/// </summary>
public class RacingAIManager
{
    public class RacingAI
    {
        public E_AILevel Level;
    }

    private readonly List<RacingAI> m_ais = new List<RacingAI>();

    public List<RacingAI> AIs
    {
        get { return m_ais; }
    }

    public int AddAI(E_AILevel level)
    {
        m_ais.Add(new RacingAI { Level = level });
        return m_ais.Count - 1;
    }
}
