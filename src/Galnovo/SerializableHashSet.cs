/*
 * Lets a hash set go through Unity serialization as a list of keys. OnBeforeSerialize snapshots
 * the set into m_keys and raises m_serializing. OnAfterDeserialize refills the set from m_keys,
 * clears the keys and lowers the flag. Reading HashSet while the flag is up runs that rebuild
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
    [Serializable]
    public class SerializableHashSet<TKey> : UnityEngine.ISerializationCallbackReceiver, IEnumerable<TKey>
    {
        [SerializeField]
        [HideInInspector]
        private List<TKey> m_keys = new List<TKey>();
        [NonSerialized]
        private HashSet<TKey> m_hashSet = new HashSet<TKey>();
        [NonSerialized]
        private bool m_serializing = false;
        public HashSet<TKey> HashSet
        {
            get
            {
                if (m_serializing)
                {
                    OnAfterDeserialize();
                }
                return m_hashSet;
            }
        }
        /// <summary>
        /// Returns the live set, not a copy, so changes made through it are what the next snapshot
        /// captures.
        /// </summary>
        public static implicit operator HashSet<TKey>(SerializableHashSet<TKey> hashSet)
        {
            return hashSet.HashSet;
        }

        #region IEnumerable implementation

        public IEnumerator<TKey> GetEnumerator()
        {
            return this.HashSet.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return HashSet.GetEnumerator();
        }

        #endregion

        public void OnAfterDeserialize()
        {
            // Does nothing unless OnBeforeSerialize has run since the last rebuild or m_keys holds
            // loaded keys.
            if(m_serializing || m_keys.Count > 0)
            {
                // Duplicate keys in the list collapse into one entry.
                m_hashSet.Clear();
                for (var i = 0; i < m_keys.Count; i++)
                {
                    m_hashSet.Add(m_keys[i]);
                }
                m_keys.Clear();
                m_serializing = false;
            }
        }

        public void OnBeforeSerialize()
        {
            // While the flag is up, repeated calls keep the first snapshot.
            if(!m_serializing)
            {
                m_serializing = true;

                // optimization to clear array rather than destroy it 
                m_keys.Clear();
                // Presizing to the set's count avoids regrowth while copying.
                m_keys.Capacity = m_hashSet.Count;


                foreach (TKey pair in m_hashSet)
                {
                    m_keys.Add(pair);
                }
            }
        }
    }
}
