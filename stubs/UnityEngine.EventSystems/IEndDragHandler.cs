// Stand-in for UnityEngine.EventSystems.IEndDragHandler (receives the end of a pointer drag).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
