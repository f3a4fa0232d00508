using Galnovo;

/// <summary>
/// A hat, in one rarity.
/// </summary>
public class BonusCustom : IconCarac
{
    public HAT_NAME HatName;
    public ERarity Rarity;

    /// <summary>
    /// Sorting comparer: owned hats first, then by rarity, then by name.
    /// </summary>
    public static int Compare(BonusCustom oItem1, BonusCustom oItem2)
    {
        GameSaveManager saveManager = Singleton<GameSaveManager>.Instance;
        int iResult = (int)saveManager.GetHatState(oItem2.name) - (int)saveManager.GetHatState(oItem1.name);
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
