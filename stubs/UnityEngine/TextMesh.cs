// Stand-in for the Unity engine's UnityEngine.TextMesh (3D text), not the engine: its text and settings (not drawn).
namespace UnityEngine
{
    public partial class TextMesh : Component
    {
        public string text { get; set; } = "Hello World";
        public Font font { get; set; } = Font.Default;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; } = FontStyle.Normal;
        public float characterSize { get; set; } = 1f;
    }
}
