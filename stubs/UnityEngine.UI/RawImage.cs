// Stand-in for UnityEngine.UI.RawImage (the engine's UI texture image): keeps its texture; draws nothing.
namespace UnityEngine.UI
{
    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
