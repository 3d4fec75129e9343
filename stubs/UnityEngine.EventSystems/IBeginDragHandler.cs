// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (receives the start of a pointer drag).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
