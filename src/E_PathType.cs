/// <summary>
/// The quality of a path on the track: the ideal line, or the ones the weaker AIs follow.
/// </summary>
public enum E_PathType
{
    GOOD,
    AVERAGE,
    BAD
}
