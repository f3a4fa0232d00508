/*
 * Lets a dictionary survive Unity serialization, which cannot store dictionaries directly.
 * OnBeforeSerialize copies the pairs into two parallel lists that Unity writes, and
 * OnAfterDeserialize rebuilds the dictionary from them and empties the lists. Between those calls
 * the data lives only in the dictionary. CheckDictionaryInit creates the dictionary on first use,
 * so every member also works on an instance that was never deserialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Galnovo
{
    public abstract class DrawableDictionary
    {
    }
    [System.Serializable]
    public class SerializableDictionary<TKey, TValue>
          : DrawableDictionary, ISerializationCallbackReceiver, IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Index i in m_keys pairs with index i in m_values; the lists hold data only around a
        /// serialization pass.
        /// </summary>
        [SerializeField]
        private List<TKey> m_keys = new List<TKey>();

        [SerializeField]
        private List<TValue> m_values = new List<TValue>();

        #region Private Members

        private Dictionary<TKey, TValue> m_dictionary;

        #endregion

        #region Public Properties

        public int Count
        {
            get
            {
                // Reports 0 without creating the dictionary.
                if( m_dictionary == null)
                {
                    return 0;
                }
                return m_dictionary.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                CheckDictionaryInit();
                return m_dictionary.Keys;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                CheckDictionaryInit();
                return m_dictionary.Values;
            }
        }
        #endregion

        #region Indexers

        public TValue this[TKey key]
        {
            get
            {
                CheckDictionaryInit();
                return m_dictionary[key];
            }
            set
            {
                CheckDictionaryInit();
                m_dictionary[key] = value;
            }
        }

        #endregion

        #region Public Methods

        public void Add(TKey key, TValue value)
        {
            CheckDictionaryInit();
            m_dictionary.Add(key, value);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            CheckDictionaryInit();
            m_dictionary.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            CheckDictionaryInit();
            m_dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            CheckDictionaryInit();
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            CheckDictionaryInit();
            return m_dictionary.ContainsKey(key);
        }

        public bool ContainsValue(TValue value)
        {
            CheckDictionaryInit();
            return m_dictionary.ContainsValue(value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            CheckDictionaryInit();
            ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            CheckDictionaryInit();
            return (IEnumerator<KeyValuePair<TKey, TValue>>)m_dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            CheckDictionaryInit();
            return (IEnumerator)m_dictionary.GetEnumerator();
        }

        /// <summary>
        /// Rebuilds the dictionary from the lists: keys [a, b] with values [1, 2] give {a:1, b:2}.
        /// Duplicate keys make Add throw ArgumentException, and fewer values than keys throws on
        /// the missing index.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(m_dictionary != null)
            {
                m_dictionary.Clear();
            }

            // With no keys, the dictionary is left cleared as above, or still null if it was never
            // created.
            if (m_keys.Count > 0)
            {
                CheckDictionaryInit();
                m_dictionary.Clear();
                for (var i = 0; i < m_keys.Count; i++)
                {
                    m_dictionary.Add(m_keys[i], m_values[i]);
                }
            }

            m_keys.Clear();
            m_values.Clear();
            // Setting capacity to 0 frees the lists' buffers, so the pairs are not held twice
            // between passes.
            m_keys.Capacity = 0;
            m_values.Capacity = 0;
            
        }

        public void OnBeforeSerialize()
        {

            m_keys.Clear();
            m_values.Clear();
            CheckDictionaryInit();
            // Presizes both lists so that copying n pairs needs no regrowth; pairs are written in
            // the dictionary's enumeration order.
            m_keys.Capacity = m_dictionary.Count;
            m_values.Capacity = m_dictionary.Count;
            foreach (KeyValuePair<TKey, TValue> pair in m_dictionary)
            {
                m_keys.Add(pair.Key);
                m_values.Add(pair.Value);
            }
        }

        public bool Remove(TKey key)
        {
            CheckDictionaryInit();
            return m_dictionary.Remove(key);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes by key alone, so the pair's value is not compared.
            return Remove(item.Key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            CheckDictionaryInit();
            return m_dictionary.TryGetValue(key, out value);
        }

        #endregion

        #region Helper Methods
        private void CheckDictionaryInit()
        {
            if (m_dictionary == null)
            {
                // Uses the default key comparer.
                m_dictionary = new Dictionary<TKey, TValue>();
            }
        }

        #endregion
    }    
}
