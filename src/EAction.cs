/// <summary>
/// The driving actions a player's input sets.
/// </summary>
public enum EAction
{
    Steer
}
