// Stand-in for UnityEngine.EventSystems.IDragHandler (receives each move of a pointer drag).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
