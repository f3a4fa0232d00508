/*
 * Stores one integer chance for each of the good, average and bad AI levels and returns the one
 * matching a given level. ItemChance adds a fourth value, None.
 */
using System;

[Serializable]
public class Chance
{
    public int Good = 0;
    public int Average = 0;
    public int Bad = 0;

    public Chance(int pGood, int pAverage, int pBad)
    {
        Good = pGood;
        Average = pAverage;
        Bad = pBad;
    }

    public int GetChance(E_AILevel pLevel)
    {
        switch (pLevel)
        {
            case E_AILevel.GOOD:
                return (Good);
            case E_AILevel.AVERAGE:
                return (Average);
            case E_AILevel.BAD:
                return (Bad);
            // Any level other than the three listed gets a chance of 0.
            default:
                return (0);
        }
    }
}

[Serializable]
public class ItemChance : Chance
{
    public int None = 0;

    public ItemChance(int pGood, int pAverage, int pBad, int pNone) : base(pGood, pAverage, pBad)
    {
        None = pNone;
    }
}
