// Stand-in for the Unity engine's UnityEngine.FontStyle, not the engine.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal
    }
}
