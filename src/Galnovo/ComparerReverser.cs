/*
 * Comparer that inverts another comparer's order by swapping its operands, for example to sort
 * descending.
 */
using System.Collections.Generic;

namespace Galnovo
{
/*===============================================================================================
ComparerReverser
===============================================================================================*/
public class ComparerReverser<T> : IComparer<T>
{
  #region Members
  readonly IComparer<T> m_wrappedComparer;
  #endregion Members

  #region Interface: IComparer<T>
  /// <summary>
  /// If the wrapped comparer returns -1 for (2, 5), this returns its result for (5, 2).
  /// </summary>
  public int Compare(T operand1, T operand2) { return m_wrappedComparer.Compare(operand2, operand1); }
  #endregion Interface: IComparer<T>

  public ComparerReverser(IComparer<T> comparer) { m_wrappedComparer = comparer; }
}
}
