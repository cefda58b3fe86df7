// Stand-in for the engine's Debug log: Log/LogWarning go to standard error only when STUB_LOG=1;
// LogError/LogException always do (unityLogger.logEnabled is kept but does not hide them). Never throws.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public static class Debug
    {
        static readonly bool verbose = Environment.GetEnvironmentVariable("STUB_LOG") == "1";
        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string level, object message, bool always)
        {
            if (!verbose && (!unityLogger.logEnabled || !always)) return;
            try { Console.Error.WriteLine(level + (message?.ToString() ?? "Null")); } catch { }
        }

        public static void Log(object message) => Write("", message, false);
        public static void Log(object message, Object context) => Write("", message, false);
        public static void LogFormat(string format, params object[] args) { try { Write("", string.Format(format, args), false); } catch { } }
        public static void LogWarning(object message) => Write("Warning: ", message, false);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message, false);
        public static void LogError(object message) => Write("Error: ", message, true);
        public static void LogError(object message, Object context) => Write("Error: ", message, true);
        public static void LogErrorFormat(string format, params object[] args) { try { Write("Error: ", string.Format(format, args), true); } catch { } }
        public static void LogException(Exception e) => Write("Exception: ", e, true);
        public static void LogException(Exception e, Object context) => Write("Exception: ", e, true);
    }
}
