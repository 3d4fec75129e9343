// Stand-in for UnityEngine.UI.Image (the engine's UI sprite image): keeps its sprite; draws nothing.
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
