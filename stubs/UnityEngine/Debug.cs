// Stand-in for UnityEngine's Debug (the engine is absent here): logs to standard output (warnings too) and errors to standard error.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every log call passes through Write, which raises MessageLogged then prints; unlike Unity,
    /// which links a message to its context object in the editor, this stub ignores context.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Stand-in only: every message also goes here (type, text) — tests may watch the log.</summary>
        public static event Action<LogType, string> MessageLogged;

        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            MessageLogged?.Invoke(type, text);
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : type == LogType.Assert ? "Assertion failed: " : "Error: ";
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(prefix + text);
            else Console.Error.WriteLine(prefix + text);
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }

        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
    }
}
