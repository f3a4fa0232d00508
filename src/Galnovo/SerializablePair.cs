using System;

namespace Galnovo
{
    /// <summary>
    /// A key and a value that serializers can write field by field (unlike KeyValuePair, whose
    /// members are read-only).
    /// </summary>
    [Serializable]
    public class SerializablePair<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }

        public SerializablePair()
        {
        }

        public SerializablePair(K key, V value)
        {
            Key = key;
            Value = value;
        }
    }
}
