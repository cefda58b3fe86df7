// Stand-in for the engine's Debug log: Log/LogWarning go to standard error only when STUB_LOG=1;
// LogError/LogException always do (unityLogger.logEnabled is kept but does not hide them). Never throws.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly bool verbose = Environment.GetEnvironmentVariable("STUB_LOG") == "1";
        public static Logger unityLogger { get; } = new Logger();

        static void Write(string level, object message, bool always)
        {
            if (!always && !verbose) return;
            try { Console.Error.WriteLine(level + (message?.ToString() ?? "Null")); } catch { }
        }

        public static void Log(object message) => Write("", message, false);
        public static void LogWarning(object message) => Write("Warning: ", message, false);
        public static void LogError(object message) => Write("Error: ", message, true);
        public static void LogException(Exception e) => Write("Exception: ", e, true);
    }
}
