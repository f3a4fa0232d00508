/// <summary>
/// Rarity of a hat or kart paint: the first three are the ordinary tiers, Unique is the golden one.
/// </summary>
public enum ERarity
{
    Common,
    Rare,
    Epic,
    Unique
}
