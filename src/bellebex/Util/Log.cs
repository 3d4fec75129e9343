/*
 * Provides a static leveled logger that writes to Unity's console. A message is built only when
 * its level is at least the shared Level field. Each line starts with a bracketed local timestamp,
 * followed by the arguments joined by spaces. A GameObject passed as the first argument is used as
 * Unity's context object instead of being printed. The level then chooses between Debug.Log,
 * LogWarning and LogError.
 */
using System;
using System.Text;
using UnityEngine;

namespace BelleBex.Util
{
    public class Log
    {

        /// <summary>
        /// The default of Error suppresses the lower levels. Filtering uses &gt;=, so it depends on
        /// the order of LogLevel's underlying values.
        /// </summary>
        public static LogLevel Level = LogLevel.Error;

        public static void Trace(params object[] values)
        {
            DoLog(LogLevel.Trace, values);
        }

        public static void Debug(params object[] values)
        {
            DoLog(LogLevel.Debug, values);
        }

        public static void Info(params object[] values)
        {
            DoLog(LogLevel.Info, values);
        }

        public static void Warning(params object[] values)
        {
            DoLog(LogLevel.Warning, values);
        }

        public static void Error(params object[] values)
        {
            DoLog(LogLevel.Error, values);
        }

        private static void DoLog(LogLevel level, object[] values)
        {
            if (level >= Level)
            {
                GameObject go = null;
                var builder = new StringBuilder();
                builder.Append('[');
                builder.Append(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff"));
                builder.Append(']');
                var count = values.Length;
                for (var index = 0; index < count; index++)
                {
                    // Only the first argument is checked for a GameObject; a GameObject in any
                    // later position is appended as text.
                    if (index == 0 && values[index] is GameObject)
                    {
                        go = (GameObject)values[index];
                    }
                    else
                    {
                        // The builder already holds the timestamp, so this check always passes and
                        // a space precedes every value. For example, Error(go, "x", 5) produces
                        // "[timestamp] x 5" with go as the context.
                        if (0 < builder.Length)
                        {
                            builder.Append(' ');
                        }
                        builder.Append(values[index]);
                    }
                }

                // Trace, Debug and Info all go through Debug.Log and look the same in the console;
                // a level outside these five cases writes nothing.
                switch (level)
                {
                    case LogLevel.Trace:
                    case LogLevel.Debug:
                    case LogLevel.Info:
                        UnityEngine.Debug.Log(builder.ToString(), go);
                        break;

                    case LogLevel.Warning:
                        UnityEngine.Debug.LogWarning(builder.ToString(), go);
                        break;

                    case LogLevel.Error:
                        UnityEngine.Debug.LogError(builder.ToString(), go);
                        break;
                }
            }
        }

    }

}
