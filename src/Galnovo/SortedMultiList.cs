using System.Collections.Generic;

namespace Galnovo
{
    /// <summary>
    /// Key/value pairs kept sorted by key, where a key may appear several times. Pairs with equal
    /// keys keep their insertion order.
    /// </summary>
    public class SortedMultiList<t_Key, t_Value>
    {
        private List<KeyValuePair<t_Key, t_Value>> m_items = new List<KeyValuePair<t_Key, t_Value>>();
        private IComparer<t_Key> m_comparer = Comparer<t_Key>.Default;

        public int Count
        {
            get { return m_items.Count; }
        }

        public KeyValuePair<t_Key, t_Value> this[int index]
        {
            get { return m_items[index]; }
        }

        public void Add(t_Key key, t_Value value)
        {
            // Inserted after the last pair whose key is not greater.
            int index = m_items.Count;
            while (index > 0 && m_comparer.Compare(m_items[index - 1].Key, key) > 0)
            {
                --index;
            }
            m_items.Insert(index, new KeyValuePair<t_Key, t_Value>(key, value));
        }
    }
}
