/// <summary>
/// Saved state of a hat or kart paint: 0 is not owned, BRAND_NEW and above are owned.
/// </summary>
public enum EUnlockableState
{
    LOCKED,
    NEW_LOCKED,
    BRAND_NEW,
    UNLOCKED
}
