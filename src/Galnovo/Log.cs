/*
 * Sends every log call through one locked method. It drops a message if its level is switched off,
 * ranked below the verbosity preference, or tagged with a blacklisted name. Otherwise it builds a
 * line with an optional timestamp, target and context prefix in a shared buffer, and passes it to
 * Unity's console at the matching severity. Debug and Info carry Conditional attributes, so calls
 * to them disappear from builds without the named symbols. The tag blacklist is emptied lazily on
 * the first message and again whenever the component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Log methods can be disabled differently and independently depending of their level of verbosity
    /// They can be disabled through SetDisabled or the verbosity preference
    /// </summary>
    public class Log : Singleton<Log>
    {
        /// <summary>
        /// Members are ordered by severity, and IsDisabled compares their integer values, so a new
        /// level must be inserted at its rank.
        /// </summary>
        public enum Verbosity
        {
            DEBUG,
            INFO,
            WARNING,
            WARNING_PERF,
            ERROR,
            FATAL
        }

        // Public:
        #region Debug
        [Conditional("_DEBUG")]
        public static void Debug(string message, UnityEngine.Object context = null)
        {
            // Calls to Debug are compiled in only where _DEBUG is defined; elsewhere the call and
            // the evaluation of its arguments are removed.
            Message(Verbosity.DEBUG, message, LogTag.Default, context);
        }
        #endregion Debug

        #region Error
        public static void Error(string message, UnityEngine.Object context = null)
        {
            Message(Verbosity.ERROR, message, LogTag.Default, context);
        }

        public static void Error(string message, LogTag tag, UnityEngine.Object context = null)
        {
            Message(Verbosity.ERROR, message, tag, context);
        }
        #endregion Error
        #region Fatal
        public static void Fatal(string message, UnityEngine.Object context = null)
        {
            Message(Verbosity.FATAL, message, LogTag.Default, context);
        }
        #endregion Fatal
        #region Info
        /// <summary>
        /// Calls are kept only when DEVELOPMENT_BUILD or UNITY_EDITOR is defined, so player builds
        /// without them skip even building the message string.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void Info(string message, UnityEngine.Object context = null)
        {
            Message(Verbosity.INFO, message, LogTag.Default, context);
        }

        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void Info(string message, LogTag tag, UnityEngine.Object context = null)
        {
            Message(Verbosity.INFO, message, tag, context);
        }
        #endregion Info
        #region Warning
        public static void Warning(string message, UnityEngine.Object context = null)
        {
            Message(Verbosity.WARNING, message, LogTag.Default, context);
        }

        public static void Warning(string message, LogTag tag, UnityEngine.Object context = null)
        {
            Message(Verbosity.WARNING, message, tag, context);
        }

        /// <summary>
        /// Logs through LogWarning like WARNING, but it can be muted on its own through SetDisabled
        /// or by its higher rank.
        /// </summary>
        public static void WarningPerf(string message, UnityEngine.Object context = null)
        {
            Message(Verbosity.WARNING_PERF, message, LogTag.Default, context);
        }
        #endregion Warning

        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void LogStat(string statKey, string statValue)
        {
        }

        public static bool IsDisabled(Verbosity verbosity)
        {
            // A level is off if its own switch is set or it ranks below the preference. With a
            // preference value of 2, INFO (1) is dropped while WARNING (2) and ERROR (4) pass.
            return s_disabled[(int)verbosity] || (int)GamePreferences.LogVerbosity.Value > (int)verbosity;
        }

        public static void SetDisabled(Verbosity verbosity, bool value)
        {
            // The switch is indexed by the level's integer value and stays set regardless of the
            // verbosity preference.
            s_disabled[(int)verbosity] = value;
        }

        // Private:
        private static bool[] s_disabled = new bool[Enum.GetValues(typeof(Verbosity)).Length];

        /// <summary>
        /// Names of tags whose messages are dropped, compared against tag.Name.
        /// </summary>
        private static HashSet<string> s_blacklistedTags = new HashSet<string>();
        /// <summary>
        /// Lets the first call to Message set up the blacklist once.
        /// </summary>
        private static bool s_blacklistInitialized = false;
        /// <summary>
        /// One builder is reused for every message, so it may only be touched while s_lock is held.
        /// </summary>
        private static StringBuilder s_buffer = new StringBuilder();
        private static object s_lock = new object();

        // Methods
        // Main log method
        public static void Message(Verbosity verbosity, string message, LogTag tag, UnityEngine.Object context = null)
        {
            // thread safety: time of check / time of use
            lock (s_lock)
            {
                // Filling the blacklist takes s_lock again, which does not deadlock because C#
                // locks are re-entrant on the same thread.
                if (!s_blacklistInitialized)
                {
                    s_blacklistInitialized = true;
                    FillBlackListedTagsFromPreferences();
                }

                if (IsDisabled(verbosity) || (tag != null && s_blacklistedTags.Contains(tag.Name)))
                {
                    return;
                }

                // Clears text left over from the previous message before the new line is built.
                s_buffer.Length = 0;

                // Write the current time
                // Thread safety: Time.time must be called from the main thread
                if (ThreadManager.IsInMainThread)
                {
                    // Off the main thread the timestamp is skipped, because Time.unscaledTime may
                    // only be read on the main thread.
                    if (GamePreferences.LogTimestamp.Value && Application.isPlaying)
                    {
                        s_buffer.AppendFormat("[{0:n3}]", Time.unscaledTime);
                    }
                }

                // Write that target game object
                if (tag != null && verbosity != Verbosity.DEBUG && verbosity != Verbosity.INFO && tag.Who != LogTag.LogWho.Nothing)
                {
                    // Debug and Info lines never get the [@who] part, and neither does a tag whose
                    // Who is Nothing.
                    s_buffer.AppendFormat("[@{0}]", tag.WhoString);
                }

                // Write the context name of the object that logs it
                // Thread safety: Context.name is UnityEngine's API so must be called from the main thread
                if (context != null && ThreadManager.IsInMainThread)
                {
                    s_buffer.AppendFormat("[{0}]", context.name);
                }

                // A space separates the prefix from the text unless the text starts with '['.
                // "[1.250][Player]" plus "hit" gives "[1.250][Player] hit", but plus "[AI] hit" it
                // gives "[1.250][Player][AI] hit".
                if (s_buffer.Length > 0 && message.Length > 0 && message[0] != '[')
                {
                    s_buffer.Append(" ");
                }

                s_buffer.Append(message);

                message = s_buffer.ToString();
                switch (verbosity)
                {
                    case Verbosity.INFO:
                    case Verbosity.DEBUG:
                        // This uses UnityEngine.Object's bool conversion, so a destroyed context
                        // object is treated like no context.
                        if (context)
                        {
                            UnityEngine.Debug.Log(message, context);
                        }
                        else
                        {
                            UnityEngine.Debug.Log(message);
                        }
                        return;

                    case Verbosity.WARNING:
                    case Verbosity.WARNING_PERF:
                        if (context)
                        {
                            UnityEngine.Debug.LogWarning(message, context);
                        }
                        else
                        {
                            UnityEngine.Debug.LogWarning(message);
                        }
                        return;

                    case Verbosity.ERROR:
                    case Verbosity.FATAL:
                        if (context)
                        {
                            UnityEngine.Debug.LogError(message, context);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError(message);
                        }
                        return;
                }

                try
                {
                    // Reached only for a value outside the named levels. Throwing and then
                    // catching gives LogException a real exception with a stack trace.
                    throw new System.SystemException("invalid verbosity");
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        // Called at startup and at runtime, reset and fill the blacklist
        protected void OnEnable()
        {
            FillBlackListedTagsFromPreferences();
        }

        // Called at quit and at runtime
        protected void OnDisable()
        {
        }

        private static void FillBlackListedTagsFromPreferences()
        {
            lock (s_lock)
            {
                // Clearing under the lock keeps Message from reading the set while it changes.
                s_blacklistedTags.Clear();
            }
        }
    }
}
