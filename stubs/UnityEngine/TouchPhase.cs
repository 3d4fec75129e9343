// Stand-in for the Unity engine's UnityEngine.TouchPhase, not the engine.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
