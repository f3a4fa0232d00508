using Galnovo;

/// <summary>
/// The game's random numbers.
/// </summary>
public class RandomManager : Singleton<RandomManager>
{
    /// <summary>
    /// A number from 0 to max, both included.
    /// </summary>
    public int Next(int max)
    {
        return UnityEngine.Random.Range(0, max + 1);
    }
}
