// Stand-in for the Unity engine's UnityEngine.RenderMode (how a Canvas is placed), not the engine.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay
    }
}
