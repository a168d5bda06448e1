// Stand-in for the Unity engine: Debug (prints to standard output).
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        static readonly object gate = new object();
        static void Write(string prefix, object message)
        {
            lock (gate) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static bool isDebugBuild => true;

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogWarning(object message, Object context) => Write("[warning] ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("[warning] ", string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write("[warning] ", string.Format(format, args));
        public static void LogError(object message) => Write("[error] ", message);
        public static void LogError(object message, Object context) => Write("[error] ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("[error] ", string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write("[error] ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("[error] ", exception);
        public static void LogException(Exception exception, Object context) => Write("[error] ", exception);

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}
