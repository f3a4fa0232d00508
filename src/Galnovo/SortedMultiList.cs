using System.Collections.Generic;

namespace Galnovo
{
    /// <summary>
    /// Key/value pairs kept sorted by key, where a key may appear several times.
    /// </summary>
    public class SortedMultiList<t_Key, t_Value>
    {
        private List<KeyValuePair<t_Key, t_Value>> m_items = new List<KeyValuePair<t_Key, t_Value>>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public KeyValuePair<t_Key, t_Value> this[int index]
        {
            get { return m_items[index]; }
        }
    }
}
