// Stand-in for the Unity engine's UnityEngine.Font, not the engine: a named font with its material (no glyphs).
namespace UnityEngine
{
    public partial class Font : Object
    {
        internal static readonly Font Default = new Font("Arial");

        Material m_Material;

        public Font(string name) { this.name = name; }

        public Material material
        {
            get => m_Material ??= new Material { name = "Font Material" };
            set => m_Material = value;
        }
    }
}
