// Stand-in for the Unity engine's UnityEngine.Application, not the engine: paths and the log event.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isEditor => false;

        static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "RaceView", "persistentData");

        // The files that ship with the program (copied beside it at build). The setter is the host's (tests), not the engine's.
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // A folder under the temp dir that lasts between runs, like the device's app storage (created when read).
        // The setter is the host's (tests), not the engine's.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set => s_PersistentDataPath = value;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
