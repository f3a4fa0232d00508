/// <summary>
/// A race of a championship: the points add up over its tracks.
/// </summary>
public class ChampionShipGameMode : SingleRaceGameMode
{
}
