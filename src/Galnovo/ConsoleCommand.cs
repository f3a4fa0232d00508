/*
 * Runs a text console. A line is split into words, and the longest leading run of words that names
 * a registered command or variable is resolved; the matching callback then runs, or the variable
 * is read or set. Commands come from RegisterCommand or from StaticCommand objects, whose static
 * table is copied into the instance in Awake. Variables are typed values made by CreateVariable.
 * Setting one converts parameter 1 to its type, then notifies state listeners, the variable's own
 * callback and command listeners, in that order, and all output goes to standard output through
 * WriteLine.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Globalization;

namespace Galnovo
{
    public class ConsoleCommand : Singleton<ConsoleCommand>
    {
        /// <summary>
        /// Hard-wired to false.
        /// </summary>
        public bool ConsoleIsDisplayed { get { return false; } }

        public delegate void ConsoleCommandFunction(Parameters parameters);
        public delegate void ConsoleVariableStateFunction();

        /// <summary>
        /// Word list of one console line. Index 0 holds the command or variable name and the
        /// parameters follow, so Count is one more than the number of parameters.
        /// </summary>
        public class Parameters
        {
            AList<string> m_values = new AList<string>();

            public Parameters(string parameters)
            {
                // Splits on spaces only and drops empty runs: "  speed   2 " gives ["speed", "2"].
                // Quotes do not group words, and a null string throws, which is why ExecuteLine
                // passes "" instead.
                m_values = new AList<string>(parameters.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            //-----------------------------------------------------------------------------
            //! Helper function that also writes to the console 
            public bool Check(int requiredParameters = -1)
            {
                // A negative count skips the check. With requiredParameters 1 and words ["speed",
                // "2", "3"], Count 3 exceeds 2, so one extra parameter is reported, "3" is printed
                // and true is returned; with only ["speed"] the error is printed and false is
                // returned.
                if (requiredParameters >= 0)
                {
                    if (m_values.Count < (requiredParameters + 1)) // first parameter is always command name
                    {
                        Singleton<ConsoleCommand>.Instance.WriteLine($"Error: not enough parameters for command. Expected {requiredParameters} found {m_values.Count - 1}");
                        return false;
                    }
                    else if (m_values.Count > (requiredParameters + 1))
                    {
                        int additionalParameters = m_values.Count - 1 - requiredParameters;
                        Singleton<ConsoleCommand>.Instance.WriteLine($"Warning: {additionalParameters} additional parameters will be dropped:");

                        // Starts at the first word past the required ones; the extra words stay in
                        // the list and are only reported.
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
                // No bounds check is made: an index at or past Count throws
                // ArgumentOutOfRangeException.
                return m_values[index];
            }

            //-----------------------------------------------------------------------------
            public bool GetValue<T>(int index, out T value)
            {
                // Enums go through GalnovoPreferences.GetEnumValue. Every other type is converted
                // with Convert.ChangeType in the fixed English culture, so "1.5" reads as one and
                // a half whatever the machine's locale.
                if (typeof(T).IsEnum)
                {
                    value = default(T);
                    if (GalnovoPreferences.GetEnumValue(GetValue(index), ref value, true))
                    {
                        return true;
                    }
                }
                else
                {
                    try
                    {
                        // Any exception here, including a format or overflow error or an index
                        // past the last word, is swallowed and reported as an invalid parameter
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

            /// <summary>
            /// Parsing uses this English culture, while ValueText prints with the invariant
            /// culture.
            /// </summary>
            static CultureInfo s_culture = new CultureInfo("en");
        }
        //-----------------------------------------------------------------------------
        public class StaticCommand
        {
            /// <summary>
            /// A second StaticCommand with the same name replaces the earlier table entry. The
            /// table is keyed case-sensitively, unlike the instance's command map.
            /// </summary>
            public StaticCommand(string name, ConsoleCommandFunction callback, string desc, string exampleUsage)
            {
                // Kept for a console created later; registered now if the console already exists.
                s_staticCommands[name] = new Command { Callback = callback, Help = desc, ExampleUsage = exampleUsage };
                if (IsInstanced)
                {
                    Instance.RegisterCommand(name, callback, desc, exampleUsage);
                }
            }
        }
        //-----------------------------------------------------------------------------
        private class Command
        {
            public ConsoleCommandFunction Callback;
            public string Help;
            public string ExampleUsage;
        }
        //-----------------------------------------------------------------------------
        private abstract class Variable
        {
            public string Description;
            public ConsoleCommandFunction Callback;
            /// <summary>
            /// ExecuteLine runs the listeners from array copies, so a listener may unregister
            /// itself while being notified.
            /// </summary>
            public List<ConsoleCommandFunction> CommandListeners = new List<ConsoleCommandFunction>();
            public List<ConsoleVariableStateFunction> StateListeners = new List<ConsoleVariableStateFunction>();

            /// <summary>
            /// Returns false and leaves the stored value unchanged when the new value cannot be
            /// converted.
            /// </summary>
            public abstract bool SetValue(Parameters parameters);
            public abstract string ValueText { get; }
        }
        //-----------------------------------------------------------------------------
        private class Variable<T> : Variable
        {
            public T Value;

            public override bool SetValue(Parameters parameters)
            {
                T value;
                // Index 1 is the first word after the name, because ExecuteLine has already
                // collapsed a multi-word name into word 0. Any words after it are ignored.
                if (!parameters.GetValue(1, out value))
                {
                    return false;
                }
                Value = value;
                return true;
            }

            public override string ValueText { get { return Convert.ToString(Value, CultureInfo.InvariantCulture); } }
        }
        //-----------------------------------------------------------------------------
        private static Dictionary<string, Command> s_staticCommands = new Dictionary<string, Command>();
        /// <summary>
        /// Lookups ignore case, so "Help" and "help" name the same command. Static names that
        /// differ only in case collapse to one entry here when Awake copies them in.
        /// </summary>
        private Dictionary<string, Command> m_commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Kept apart from commands. CreateVariable refuses a name already used by a command, but
        /// RegisterCommand does not check variables, and ExecuteLine tries commands first, so such
        /// a command hides the variable.
        /// </summary>
        private Dictionary<string, Variable> m_variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

        //-----------------------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            // Any instance that is not the singleton's current Instance skips all registration.
            if (Instance != this)
            {
                return;
            }

            // Registered before the static table, so a static command named "help" replaces this
            // built-in listing.
            RegisterCommand("help", Help, "list the commands and variables", "help");
            foreach (var pair in s_staticCommands)
            {
                RegisterCommand(pair.Key, pair.Value.Callback, pair.Value.Help, pair.Value.ExampleUsage);
            }
            // The game's console variables are created when the console starts.
            foreach (var variable in GamePreferences.GetVariables())
            {
                variable.Create();
            }
        }

        //-----------------------------------------------------------------------------
        public bool CreateVariable<T>(string name, T initialValue, string description = "", ConsoleCommandFunction callback = null)
        {
            // A name already taken by a variable or a command, compared without case, returns
            // false and changes nothing; the existing variable keeps its value and type.
            if (m_variables.ContainsKey(name) || m_commands.ContainsKey(name))
            {
                return false;
            }
            m_variables.Add(name, new Variable<T> { Value = initialValue, Description = description, Callback = callback });
            return true;
        }

        //-----------------------------------------------------------------------------
        public void DestroyVariable(string name)
        {
            // Listeners live on the variable object, so they are dropped with it; an unknown name
            // does nothing.
            m_variables.Remove(name);
        }

        //-----------------------------------------------------------------------------
        public void ExecuteLine(string inputLine)
        {
            Parameters parameters = new Parameters(inputLine ?? "");
            // Empty or all-space input is ignored without any message.
            if (parameters.Count == 0)
            {
                return;
            }

            // Names may hold spaces ("AI Debug Tool"): the longest run of leading words that names
            // a command or a variable wins, and the name then counts as the single parameter 0.
            string name = null;
            // Tries the longest prefix first. For "AI Debug Tool 1" with a variable "AI Debug
            // Tool", the loop builds "AI Debug Tool 1", which does not match, then "AI Debug
            // Tool", which matches, leaving nameLength 3.
            int nameLength = parameters.Count;
            for (; nameLength > 0; --nameLength)
            {
                name = parameters.GetValue(0);
                for (int i = 1; i < nameLength; ++i)
                {
                    name += " " + parameters.GetValue(i);
                }
                if (m_commands.ContainsKey(name) || m_variables.ContainsKey(name))
                {
                    break;
                }
            }
            // The loop ran down to zero without any prefix matching.
            if (nameLength == 0)
            {
                WriteLine($"Error: unknown command or variable \"{parameters.GetValue(0)}\"");
                return;
            }
            if (nameLength > 1)
            {
                // Rebuilds the word list with the name's spaces removed, so the example becomes
                // "AIDebugTool 1". Word 0 is now one token and the value is again at index 1,
                // while name itself keeps its spaces for the lookups below.
                string line = name.Replace(" ", "");
                for (int i = nameLength; i < parameters.Count; ++i)
                {
                    line += " " + parameters.GetValue(i);
                }
                parameters = new Parameters(line);
            }

            // Exceptions from callbacks, listeners or conversion are printed as an error line
            // instead of leaving this method.
            try
            {
                Command command;
                if (m_commands.TryGetValue(name, out command))
                {
                    command.Callback(parameters);
                    return;
                }

                // The indexer cannot miss here: the name matched one of the two maps above and is
                // not a command.
                Variable variable = m_variables[name];
                // A name given with no value prints the current value instead of setting it.
                if (parameters.Count < 2)
                {
                    WriteLine($"{name} = {variable.ValueText}");
                    return;
                }
                // After a failed conversion the error has already been printed, and no listener is
                // told.
                if (!variable.SetValue(parameters))
                {
                    return;
                }
                // If any listener throws, the rest of the chain is skipped and only the error line
                // is printed.
                foreach (var listener in variable.StateListeners.ToArray())
                {
                    listener();
                }
                variable.Callback?.Invoke(parameters);
                foreach (var listener in variable.CommandListeners.ToArray())
                {
                    listener(parameters);
                }
            }
            catch (Exception e)
            {
                WriteLine($"Error: {name}: {e.Message}");
            }
        }
        //-----------------------------------------------------------------------------
        public T GetVariable<T>(string name, T defaultValue)
        {
            Variable variable;
            // The stored type must match T exactly. A variable created from the int 2 and read
            // with GetVariable<float>(name, 1f) returns 1f, not 2.
            if (m_variables.TryGetValue(name, out variable) && variable is Variable<T>)
            {
                return ((Variable<T>)variable).Value;
            }
            return defaultValue;

        }
        //-----------------------------------------------------------------------------
        public void WriteLine(string message)
        {
            Console.Out.WriteLine(message);
        }
        //-----------------------------------------------------------------------------
        public void RegisterCommand(string name, ConsoleCommandFunction callback, string helpDescription = "(no description)", string exampleUsage = "", bool register = true)
        {
            // Passing register false removes the name; otherwise an existing command of the same
            // name is replaced.
            if (!register)
            {
                m_commands.Remove(name);
                return;
            }
            m_commands[name] = new Command { Callback = callback, Help = helpDescription, ExampleUsage = exampleUsage };
        }

        //-----------------------------------------------------------------------------
        public bool RegisterVariableCommandListener<T>(string name, ConsoleCommandFunction callback, bool register)
        {
            Variable variable;
            // Fails for an unknown name, or when T differs from the variable's stored type,
            // exactly as in GetVariable.
            if (!m_variables.TryGetValue(name, out variable) || !(variable is Variable<T>))
            {
                return false;
            }
            if (!register)
            {
                // Removes one matching delegate and reports whether it was found. Add does not
                // check for duplicates, so a callback added twice runs twice and must be removed
                // twice.
                return variable.CommandListeners.Remove(callback);
            }
            variable.CommandListeners.Add(callback);
            return true;
        }

        //-----------------------------------------------------------------------------
        public bool RegisterVariableStateListener<T>(string name, ConsoleVariableStateFunction callback, bool register)
        {
            Variable variable;
            if (!m_variables.TryGetValue(name, out variable) || !(variable is Variable<T>))
            {
                return false;
            }
            if (!register)
            {
                return variable.StateListeners.Remove(callback);
            }
            variable.StateListeners.Add(callback);
            return true;
        }
        //-----------------------------------------------------------------------------
        public void RemoveCommandIfExists(string name)
        {
            m_commands.Remove(name);
        }
        //-----------------------------------------------------------------------------
        private void Help(Parameters parameters)
        {
            WriteLine("Commands:");
            // Both listings are sorted by name without regard to case.
            foreach (var pair in m_commands.OrderBy(pair => pair.Key, StringComparer.OrdinalIgnoreCase))
            {
                string example = string.IsNullOrEmpty(pair.Value.ExampleUsage) ? "" : $" (e.g. {pair.Value.ExampleUsage})";
                WriteLine($"  {pair.Key}: {pair.Value.Help}{example}");
            }
            WriteLine("Variables (type the name to read one, the name and a value to set it):");
            foreach (var pair in m_variables.OrderBy(pair => pair.Key, StringComparer.OrdinalIgnoreCase))
            {
                WriteLine($"  {pair.Key} = {pair.Value.ValueText}: {pair.Value.Description}");
            }
        }
        //-----------------------------------------------------------------------------
    }
}
