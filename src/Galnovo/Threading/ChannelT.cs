namespace Galnovo.Threading
{
    /// <summary>
    /// Carries values of T between threads. No member of it is used in the game's code.
    /// </summary>
    public class Channel<T>
    {
    }
}
