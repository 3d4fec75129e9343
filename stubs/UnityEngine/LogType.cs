// Stand-in for the Unity engine's UnityEngine.LogType (kind of a log message), not the engine.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
