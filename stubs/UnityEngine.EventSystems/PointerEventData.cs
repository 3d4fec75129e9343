// Stand-in for UnityEngine.EventSystems.PointerEventData (the pointer/touch data handed to UI handlers):
// screen position and the movement since the last frame.
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
