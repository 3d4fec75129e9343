// Stand-in for the Unity engine's UnityEngine.Touch (one finger on the screen), not the engine.
namespace UnityEngine
{
    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }
}
