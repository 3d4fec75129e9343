// Stand-in for the Unity engine's UnityEngine.YieldInstruction (base of what a coroutine yields to wait), not the engine.
namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }
}
