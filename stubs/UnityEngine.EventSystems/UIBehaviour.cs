// Stand-in for UnityEngine.EventSystems.UIBehaviour (base of the engine's UI components).
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
    }
}
