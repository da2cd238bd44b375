// Stand-in for Unity's UnityEngine.Debug: log messages to the console; debug drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        /// <summary>
        /// context is ignored here; in the Unity Editor, clicking the message highlights that
        /// object.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(Text(message));

        public static void LogFormat(string format, params object[] args) => Console.WriteLine(string.Format(format, args));

        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + Text(message));

        public static void LogError(object message, Object context = null) => Console.Error.WriteLine("Error: " + Text(message));

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        private static string Text(object message) => message?.ToString() ?? "Null";
    }
}
