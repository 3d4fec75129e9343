// Stand-in for the Unity engine's UnityEngine.WheelCollider, not the engine: its settings only (no physics).
namespace UnityEngine
{
    public partial class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float mass { get; set; } = 20f;
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
    }
}
