// Stand-in for the Unity engine's UnityEngine.Material, not the engine: a colour (nothing is drawn).
namespace UnityEngine
{
    public partial class Material : Object
    {
        public Material() { name = ""; }

        public Color color { get; set; } = Color.white;
    }
}
