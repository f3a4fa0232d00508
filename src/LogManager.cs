using Galnovo;

/// <summary>
/// The game's debug log (console variable Debug.LogManager): while it exists, the HUD counts the
/// puzzle pieces taken.
/// </summary>
public class LogManager : Singleton<LogManager>
{
}
