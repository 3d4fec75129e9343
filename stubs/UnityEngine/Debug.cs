// Stand-in for the Unity engine's UnityEngine.Debug, not the engine: writes to the console (errors to stderr)
// and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, null);

        public static void Log(object message, Object context) => Write(LogType.Log, message, context);

        public static void LogWarning(object message) => Write(LogType.Warning, message, null);

        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);

        public static void LogError(object message) => Write(LogType.Error, message, null);

        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);

        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, condition, exception.StackTrace ?? "");
        }

        /// <summary>
        /// The context argument goes unused here, while Unity uses it to highlight the related
        /// object when the message is selected in the editor Console.
        /// </summary>
        static void Write(LogType type, object message, Object context)
        {
            string condition = message == null ? "Null" : message.ToString();
            string stackTrace = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            Emit(type, condition, stackTrace);
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            if (type == LogType.Log) Console.WriteLine(condition);
            else Console.Error.WriteLine($"{type}: {condition}" + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
