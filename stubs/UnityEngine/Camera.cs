// Stand-in for the Unity engine's UnityEngine.Camera, not the engine: a placeholder behaviour (nothing is rendered).
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera" in the scene.
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.FindSceneObjects(typeof(Camera), false))
                    if (o is Camera c && c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }
}
