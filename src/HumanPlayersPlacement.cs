/// <summary>
/// Three placements of human players: FRONT, MIXED or BACK.
/// </summary>
public enum HumanPlayersPlacement
{
    FRONT,
    MIXED,
    BACK
}
