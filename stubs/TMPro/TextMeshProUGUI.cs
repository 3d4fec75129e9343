// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro's UI label): keeps its text; draws nothing.
using UnityEngine.UI;

namespace TMPro
{
    public partial class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
