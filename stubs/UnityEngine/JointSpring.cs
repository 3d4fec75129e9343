// Stand-in for the Unity engine's UnityEngine.JointSpring (spring settings of a joint or wheel), not the engine.
namespace UnityEngine
{
    public partial struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }
}
