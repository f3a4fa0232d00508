using Galnovo;

/// <summary>
/// A kart paint, in one rarity.
/// </summary>
public class KartCustom : IconCarac
{
    public KART_CUSTOM_NAME CustomName;
    public ERarity Rarity;

    /// <summary>
    /// Sorting comparer: owned paints first, then by rarity, then by name.
    /// </summary>
    public static int Compare(KartCustom oItem1, KartCustom oItem2)
    {
        GameSaveManager saveManager = Singleton<GameSaveManager>.Instance;
        int iResult = (int)saveManager.GetCustomState(oItem2.name) - (int)saveManager.GetCustomState(oItem1.name);
        if (iResult == 0)
        {
            iResult = (int)oItem1.Rarity - (int)oItem2.Rarity;
        }
        if (iResult == 0)
        {
            iResult = CompareName(oItem1, oItem2);
        }
        return iResult;
    }
}
