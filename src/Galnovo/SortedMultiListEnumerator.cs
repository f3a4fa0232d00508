/*
 * Walks a SortedMultiList by position, reading its Count and indexer, and exposes each pair as
 * Current. The index starts at -1, so MoveNext must be called before Current holds an element.
 * Reset returns to that start, and Dispose also detaches the collection.
 */
using System.Collections;
using System.Collections.Generic;

namespace Galnovo
{
    public class SortedMultiListEnumerator<t_Key, t_Value> : IEnumerator<KeyValuePair<t_Key, t_Value>>
    {
        //============================================================= PUBLIC
        //-----------------------------------------------------------------------------
        public virtual KeyValuePair<t_Key, t_Value> Current
        {
            get
            {
                // Before the first MoveNext this is the default pair.
                return m_current;
            }
        }
        //-----------------------------------------------------------------------------
        object IEnumerator.Current
        {
            get
            {
                return m_current;
            }
        }
        //-----------------------------------------------------------------------------
        public SortedMultiListEnumerator()
        {
        }
        //-----------------------------------------------------------------------------
        public SortedMultiListEnumerator(SortedMultiList<t_Key, t_Value> collection)
        {
            m_collection = collection;
            m_index = -1;
            m_current = default(KeyValuePair<t_Key, t_Value>);
        }
        //-----------------------------------------------------------------------------
        public virtual void Dispose()
        {
            m_collection = null;
            m_index = -1;
            m_current = default(KeyValuePair<t_Key, t_Value>);
        }
        //-----------------------------------------------------------------------------
        public virtual bool MoveNext()
        {
            // The index is bumped even past the end, and m_current is left alone then, so after
            // MoveNext returns false Current still gives the last element. A collection is
            // required: after Dispose, or after the parameterless constructor, m_collection is
            // null and this throws.
            if (++m_index >= m_collection.Count)
            {
                return false;
            }
            // Reads the element afresh on each step, so changes to the collection between calls
            // show up at the current position.
            m_current = m_collection[m_index];
            return true;
        }
        //-----------------------------------------------------------------------------
        public virtual void Reset()
        {
            m_index = -1;
            m_current = default(KeyValuePair<t_Key, t_Value>);
        }

        //-------------------------------------------------------------------- PRIVATE
        //-----------------------------------------------------------------------------
        private SortedMultiList<t_Key, t_Value> m_collection;
        private KeyValuePair<t_Key, t_Value> m_current;
        /// <summary>
        /// Position of Current in the collection; -1 before the first MoveNext.
        /// </summary>
        private int m_index;
    }
}
