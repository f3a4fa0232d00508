/// <summary>
/// The game's achievements. The platform id is "ACH_" + the value, so values run 0..N-1 in order.
/// </summary>
public enum AllAchievements
{
    ACHIEVEMENT01,
    ACHIEVEMENT02,
    ACHIEVEMENT03,
    ACHIEVEMENT04,
    ACHIEVEMENT05,
    ACHIEVEMENT06,
    ACHIEVEMENT07,
    ACHIEVEMENT08,
    ACHIEVEMENT09,
    ACHIEVEMENT10,
    ACHIEVEMENT11,
    ACHIEVEMENT12,
    ACHIEVEMENT13,
    ACHIEVEMENT14
}
