using Galnovo;

/// <summary>
/// The player's options.
/// </summary>
public class GameOptionManager : Singleton<GameOptionManager>
{
    /// <summary>
    /// The languages of the game, in the order of the localisation files.
    /// </summary>
    public enum ELangID
    {
        English,
        French,
        German,
        Italian,
        Spanish
    }
}
