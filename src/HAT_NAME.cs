/// <summary>
/// The hats; each comes in every rarity.
/// </summary>
public enum HAT_NAME
{
    HAT_01,
    HAT_02,
    HAT_03,
    HAT_04,
    HAT_05,
    HAT_06,
    HAT_07,
    HAT_08,
    HAT_09,
    HAT_10,
    HAT_11,
    HAT_12,
    HAT_13,
    HAT_14,
    HAT_15,
    HAT_16
}
