// Stand-in for UnityEngine.EventSystems.PointerEventData (the pointer/touch data handed to UI handlers):
// the movement since the last frame.
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
    }
}
