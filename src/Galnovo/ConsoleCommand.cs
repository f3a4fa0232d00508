using System;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;

namespace Galnovo
{
    public class ConsoleCommand : Singleton<ConsoleCommand>
    {
        public bool ConsoleIsDisplayed { get { return false; } }

        public delegate void ConsoleCommandFunction(Parameters parameters);
        public delegate void ConsoleVariableStateFunction();

        public class Parameters
        {
            AList<string> m_values = new AList<string>();

            public Parameters(string parameters)
            {
                // Splits on spaces and drops empty entries, so "give  sword 2" yields ["give",
                // "sword", "2"]. Index 0 is the command name.
                m_values = new AList<string>(parameters.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            //-----------------------------------------------------------------------------
            //! Helper function that also writes to the console 
            public bool Check(int requiredParameters = -1)
            {
                // A negative count skips the check. Too few arguments fails, while extra ones only
                // warn and still return true.
                if (requiredParameters >= 0)
                {
                    if (m_values.Count < (requiredParameters + 1)) // first parameter is always command name
                    {
                        Singleton<ConsoleCommand>.Instance.WriteLine($"Error: not enough parameters for command. Expected {requiredParameters} found {m_values.Count - 1}");
                        return false;
                    }
                    else if (m_values.Count > (requiredParameters + 1))
                    {
                        // Example: "cmd a b c" with requiredParameters 1 has Count 4, so 2 are
                        // extra. The loop starts at index 2 and lists "b" and "c".
                        int additionalParameters = m_values.Count - 1 - requiredParameters;
                        Singleton<ConsoleCommand>.Instance.WriteLine($"Warning: {additionalParameters} additional parameters will be dropped:");

                        for (int i = m_values.Count - additionalParameters; i < m_values.Count; ++i)
                        {
                            Singleton<ConsoleCommand>.Instance.WriteLine($"\"{m_values[i]}\"");
                        }

                        return true;
                    }
                }

                return true;
            }
            //-----------------------------------------------------------------------------
            public string GetValue(int index)
            {
                // Index 0 is the command name. An index out of range throws
                // ArgumentOutOfRangeException.
                return m_values[index];
            }

            //-----------------------------------------------------------------------------
            public bool GetValue<T>(int index, out T value)
            {
                if (typeof(T).IsEnum)
                {
                    value = default(T);
                    // This path calls GetValue outside any try, so a bad index throws here instead
                    // of returning false.
                    if (GalnovoPreferences.GetEnumValue(GetValue(index), ref value, true))
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        // Uses a fixed "en" culture, so numbers parse the same whatever the
                        // machine locale, with '.' as the decimal separator. Any exception,
                        // including a bad index, format or overflow, falls through to the error
                        // below.
                        value = (T)Convert.ChangeType(GetValue(index), typeof(T), s_culture);
                        return true;
                    }
                    catch
                    {

                    }
                }
                Singleton<ConsoleCommand>.Instance.WriteLine($"Error: invalid parameter (#{index})");
                value = default(T);
                return false;
            }
            public int Count { get { return m_values.Count; } }
            public IReadList<string> Values { get { return m_values; } }

            static CultureInfo s_culture = new CultureInfo("en");
        }
        //-----------------------------------------------------------------------------
        public class StaticCommand
        {
            public StaticCommand(string name, ConsoleCommandFunction callback, string desc, string exampleUsage)
            {
            }
        }
        //-----------------------------------------------------------------------------
        public bool CreateVariable<T>(string name, T initialValue, string description = "", ConsoleCommandFunction callback = null)
        {
            return true;
        }

        //-----------------------------------------------------------------------------
        public void DestroyVariable(string name)
        {

        }

        //-----------------------------------------------------------------------------
        public void ExecuteLine(string inputLine)
        {

        }
        //-----------------------------------------------------------------------------
        public T GetVariable<T>(string name, T defaultValue)
        {
            return defaultValue;

        }
        //-----------------------------------------------------------------------------
        public void WriteLine(string message)
        {
        }
        //-----------------------------------------------------------------------------
        public void RegisterCommand(string name, ConsoleCommandFunction callback, string helpDescription = "(no description)", string exampleUsage = "", bool register = true)
        {

        }

        //-----------------------------------------------------------------------------
        public bool RegisterVariableCommandListener<T>(string name, ConsoleCommandFunction callback, bool register)
        {
            return false;
        }

        //-----------------------------------------------------------------------------
        public bool RegisterVariableStateListener<T>(string name, ConsoleVariableStateFunction callback, bool register)
        {
            return false;
        }
        //-----------------------------------------------------------------------------
        public void RemoveCommandIfExists(string name)
        {

        }
        //-----------------------------------------------------------------------------
    }
}
