// Stand-in for UnityEngine.EventSystems.BaseEventData (the data handed to UI event handlers).
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
    }
}
