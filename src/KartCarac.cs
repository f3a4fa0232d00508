/*
 * Kart data with a saved unlock state, and a comparer that sorts karts by saved state, then by
 * name.
 */
using Galnovo;

public class KartCarac : DrivingCarac
{
    public UnlockableItemSate State;

    /// <summary>
    /// Sorting comparer: more unlocked karts first, then by name.
    /// </summary>
    public static int Compare(KartCarac oItem1, KartCarac oItem2)
    {
        GameSaveManager saveManager = Singleton<GameSaveManager>.Instance;
        // Subtracting item1's state from item2's puts the larger state value first; equal states
        // fall through to the name comparison.
        int iResult = (int)SuppressNewState(saveManager.GetKartState(oItem2.Owner)) - (int)SuppressNewState(saveManager.GetKartState(oItem1.Owner));
        if (iResult == 0)
        {
            iResult = CompareName(oItem1, oItem2);
        }
        return iResult;
    }
}
