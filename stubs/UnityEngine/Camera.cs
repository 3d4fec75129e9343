// Stand-in for the Unity engine's UnityEngine.Camera, not the engine: a placeholder behaviour (nothing is rendered).
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
    }
}
