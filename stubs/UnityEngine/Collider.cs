// Stand-in for the Unity engine's UnityEngine.Collider, not the engine (no physics).
namespace UnityEngine
{
    public partial class Collider : Component
    {
    }
}
