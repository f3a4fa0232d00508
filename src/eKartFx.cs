/// <summary>
/// The effects a kart plays on itself (sent over the network as a byte).
/// </summary>
public enum eKartFx
{
    Impact
}
