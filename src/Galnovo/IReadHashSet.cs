using System.Collections.Generic;

namespace Galnovo
{
    /// <summary>
    /// Read-only view of a hash set. GetEnumerator returns HashSet's struct enumerator, so a
    /// foreach over it does not box.
    /// </summary>
    public interface IReadHashSet<T> : IReadOnlyCollection<T>
    {
        new HashSet<T>.Enumerator GetEnumerator();
    }
}
