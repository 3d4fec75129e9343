// Stand-in for UnityEngine.UI.MaskableGraphic (a Graphic that a mask can clip; no masking here).
namespace UnityEngine.UI
{
    public abstract partial class MaskableGraphic : Graphic
    {
    }
}
