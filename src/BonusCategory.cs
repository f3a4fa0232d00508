/// <summary>
/// The items a kart can hold.
/// </summary>
public enum BonusCategory
{
    PIE,
    AUTOLOCK_PIE,
    DIAMOND,
    SPRING,
    MAGIC,
    UFO,
    LASAGNA,
    NAP,
    PARFUME
}
