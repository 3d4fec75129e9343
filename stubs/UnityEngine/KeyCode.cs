// Stand-in for the Unity engine's UnityEngine.KeyCode (keyboard keys, the engine's numbering), not the engine.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
