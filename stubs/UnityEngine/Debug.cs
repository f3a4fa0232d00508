// Stand-in for UnityEngine's Debug: messages to the standard error stream, warnings and errors prefixed; lines are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message, null);
        }

        public static void Log(object message, Object context)
        {
            Write("", message, context);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message, context);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message, context);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception, null);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static void Write(string prefix, object message, Object context)
        {
            string text = prefix + (message == null ? "Null" : message.ToString());
            // Unity only links the message to the context object; this stub appends the object's
            // name in parentheses to the text instead.
            if (!ReferenceEquals(context, null))
            {
                text += " (" + context.name + ")";
            }
            Console.Error.WriteLine(text);
        }
    }
}
