// Stand-in for the Unity engine's UnityEngine.Rigidbody, not the engine: its settings only (no physics).
namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
    }
}
