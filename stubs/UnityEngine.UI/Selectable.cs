// Stand-in for UnityEngine.UI.Selectable (base of the engine's interactive UI controls): colours and interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour
    {
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public bool interactable { get; set; } = true;
    }
}
