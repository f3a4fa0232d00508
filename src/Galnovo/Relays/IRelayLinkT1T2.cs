namespace Galnovo.Relays
{
    /// <summary>
    /// The listening side of a relay, handed out so holders can listen but not dispatch.
    /// </summary>
    public interface IRelayLink<T1, T2>
    {
    }
}
