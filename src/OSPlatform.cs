/// <summary>
/// The platform the game runs on, as GkUtils.GetOSPlatform reports it.
/// </summary>
public enum OSPlatform
{
    Windows,
    XBoxOne,
    PS4,
    Switch
}
