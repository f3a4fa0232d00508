using System.Collections.Generic;

namespace Galnovo
{
    /// <summary>
    /// Read-only view of a list. GetEnumerator returns List's struct enumerator, so a foreach over
    /// it does not box.
    /// </summary>
    public interface IReadList<T> : IReadOnlyList<T>
    {
        new List<T>.Enumerator GetEnumerator();
        int LastIndexOf(T value);
    }
}
