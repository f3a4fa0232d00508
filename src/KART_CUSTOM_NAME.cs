/// <summary>
/// The kart paints; each comes in every rarity.
/// </summary>
public enum KART_CUSTOM_NAME
{
    CUSTOM_1,
    CUSTOM_2,
    CUSTOM_3,
    CUSTOM_4,
    CUSTOM_5,
    CUSTOM_6,
    CUSTOM_7,
    CUSTOM_8
}
