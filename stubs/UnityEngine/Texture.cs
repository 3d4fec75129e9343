// Stand-in for the Unity engine's UnityEngine.Texture (base of the textures), not the engine.
namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; }
    }
}
