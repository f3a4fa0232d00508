/// <summary>
/// The effects an item can have on a kart.
/// </summary>
public enum EBonusEffect
{
    BONUSEFFECT_JUMP,
    BONUSEFFECT_BOOST,
    BONUSEFFECT_ATTRACTED,
    BONUSEFFECT_SLEPT,
    BONUSEFFECT_SPIN,
    BONUSEFFECT_UPSIDE_DOWN,
    BONUSEFFECT_LEVITATE
}
