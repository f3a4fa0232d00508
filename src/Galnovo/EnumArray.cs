using System;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Array with one slot per enum value, indexed by the enum or by its index. It is sized by the
    /// largest index plus one, so enums with gaps or aliases still fit.
    /// </summary>
    [Serializable]
    public class EnumArray<ENUM, CLASS> : EnumArrayBase
        where ENUM : struct, IConvertible
    {
        [SerializeField]
        private CLASS[] m_array;

        public EnumArray()
        {
            int length = 0;
            foreach (ENUM value in Enum.GetValues(typeof(ENUM)))
            {
                length = System.Math.Max(length, ConvertEnumToIndex(value) + 1);
            }
            m_array = new CLASS[length];
        }

        public int Length
        {
            get { return m_array.Length; }
        }

        public CLASS[] RawArray
        {
            get { return m_array; }
        }

        public CLASS this[int index]
        {
            get { return m_array[index]; }
            set { m_array[index] = value; }
        }

        public CLASS this[ENUM key]
        {
            get { return m_array[ConvertEnumToIndex(key)]; }
            set { m_array[ConvertEnumToIndex(key)] = value; }
        }

        protected virtual int ConvertEnumToIndex(ENUM a_enum)
        {
            return Convert.ToInt32(a_enum);
        }
    }
}
