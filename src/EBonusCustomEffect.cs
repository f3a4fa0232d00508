/// <summary>
/// What a kart's customisation improves on an item.
/// </summary>
public enum EBonusCustomEffect
{
    DURATION
}
