// Stand-in for the Unity engine's UnityEngine.Sprite (a 2D image for the UI), not the engine: a placeholder.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }
}
