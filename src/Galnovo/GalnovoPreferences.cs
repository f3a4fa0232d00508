/*
 * Keeps preference-level settings in static members. A hard-assert flag lives in memory in one
 * HardAssertClass instance; it is read and written through HardAssert and set to true by
 * TeamCity_ActivateHardAssert. Lookup helpers for typed values and enum names sit beside it.
 */
using System;

namespace Galnovo
{
    //! Galnovo stuff that is preferences based instead of project based
    public static class GalnovoPreferences
    {
        private const string KEY_HARD_ASSERT = "Game/Play/HardAssert";

        public static bool HardAssert
        {
            get { 
                return s_hardAssert.Value; 
            }
            set {
                s_hardAssert.Value = value;
            }
        }

        public class HardAssertClass
        {
            bool m_value;

            public bool Value
            {
                get { return m_value; }
                set { m_value = value; }
            }
        }

        private static HardAssertClass s_hardAssert = new HardAssertClass();

        public static void TeamCity_ActivateHardAssert()
        {
            s_hardAssert.Value = true;
        }

        public static T GetValue<T>( string name, T defaultValue )
        {
            return defaultValue;
        }

        /// <summary>
        /// Matches enumValueName against Enum.GetNames and takes the value at the same index from
        /// Enum.GetValues. When no name matches, value is left unchanged and false is returned.
        /// Example: "b" with ignoreCase true matches a member named B. A non-enum T makes
        /// Enum.GetNames throw ArgumentException.
        /// </summary>
        public static bool GetEnumValue<T>(string enumValueName, ref T value, bool ignoreCase = false)
        {
            var names = Enum.GetNames(typeof(T));
            var values = (T[])Enum.GetValues(typeof(T));

            for (int i = 0; i < names.Length; ++i)
            {
                if (string.Compare(names[i], enumValueName, ignoreCase) == 0)
                {
                    value = values[i];
                    return true;
                }
            }

            return false;
        }
    }
}
