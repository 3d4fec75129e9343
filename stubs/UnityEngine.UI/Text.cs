// Stand-in for UnityEngine.UI.Text (the engine's UI label): keeps its text; draws nothing.
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
