// Stand-in for UnityEngine.EventSystems.EventTriggerType (the UI events an EventTrigger entry can answer).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }
}
