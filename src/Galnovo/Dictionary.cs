/*
 * Serializable base for enum-indexed arrays, plus a variant for flag enums that indexes by bit
 * position.
 */
using System;
using UnityEngine;

namespace Galnovo
{
  [Serializable]
  public abstract class EnumArrayBase
  {
    protected EnumArrayBase()
    {
    }
  }

  public class EnumArrayBitShifted<ENUM, CLASS> : EnumArray<ENUM, CLASS>
    where ENUM : struct, IConvertible
  {
    override protected int ConvertEnumToIndex(ENUM a_enum)
    {
      // Index is log2 of the value, truncated: 1 gives 0, 8 gives 3.
      return (int)System.Math.Log(Convert.ToInt32(a_enum), 2);
    }
  }
}
