// Stand-in for UnityEngine.UI.LayoutGroup (base of the engine's automatic layouts; lays nothing out here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour
    {
    }
}
