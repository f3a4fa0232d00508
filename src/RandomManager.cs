using Galnovo;

/// <summary>
/// The game's random numbers.
/// </summary>
public class RandomManager : Singleton<RandomManager>
{
    private readonly System.Random m_random = new System.Random();

    /// <summary>
    /// A number from 0 to max, both included.
    /// </summary>
    public int Next(int max)
    {
        return m_random.Next(max + 1);
    }
}
