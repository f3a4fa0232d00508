/// <summary>
/// Saved state of a character, kart or championship. A higher value is more unlocked; LOCKED is
/// the default.
/// </summary>
public enum UnlockableItemSate
{
    HIDDEN = -1,
    LOCKED,
    NEWLOCKED,
    NEWUNLOCKED,
    UNLOCKED
}
